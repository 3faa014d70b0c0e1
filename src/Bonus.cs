using UnityEngine;

public class Bonus : MonoBehaviour {

    public Location location;
    public bool isDestroy = false;

    //properties
    public BonusType bonusType = BonusType.None;
    /// <summary>
    /// The empty virtual hooks are overridden by each bonus type.
    /// </summary>
    public virtual void SetUp(Object param){}
    //Play bonus. Correct: if first click on the right candy to the target or false if click on the right candy to target bonus. Result if correct = true result is boolean showing if that candy is wrong or not
    public virtual void Play(Object param, bool correct, ref bool result) { }
    public virtual void SetColor(int colorIndex){}

    /// <summary>
    /// Compares only x and y and gives the same result as Location.Equal.
    /// </summary>
    public bool EqualLocation(Location _location)
    {
        if (this.location.x == _location.x && this.location.y == _location.y)
            return true;

        return false;
    }
}

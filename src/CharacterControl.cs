/*
 * Represents one selectable character per food type. A tap during play makes its type the current
 * choice in TileManager, plays the click sound and refreshes the control bar. The animation
 * methods compare against that current choice.
 */
using UnityEngine;

public class CharacterControl : MonoBehaviour {

    public CiviType foodType;
    SpineAnimationManager animManager;

    void Start()
    {
        this.animManager = this.GetComponent<SpineAnimationManager>();
    }

    public void UpdateSpineAnim()
    {
        // Only the character whose type matches the current choice shows the chosen animation, and
        // the rest go idle.
        if (TileManager.instance.curCiviTypeChoose == foodType)
            this.animManager.SpineStateChosen();
        else
            this.animManager.SpineStateIdle();
    }

    public void ShowWrongAnimation()
    {
        if (TileManager.instance.curCiviTypeChoose == foodType)
            this.animManager.SpineStateWrong();
    }

    void OnMouseUp()
    {
        if(GameManager.instance.IsPlaying)
        {
            Debug.Log(foodType.ToString());

            AudioManager.instance.PlayClickCandySound();
            TileManager.instance.curCiviTypeChoose = foodType;
            ControlBarManager.instance.UpdateBarStatus();
        }

        
    }


}

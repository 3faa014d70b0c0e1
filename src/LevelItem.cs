/*
 * Level button that shows its state through its sprite. DoOpen and DoLock switch between the open
 * and locked look and show or hide the LevelLabel child, and SetStar picks a sprite for 0 to 3
 * stars.
 */
using UnityEngine;

public class LevelItem : MonoBehaviour {
    public LevelItemState State { get; set; }
    public int LevelIndex;

    // Use this for initialization
    void Start () {

    }
  public  void DoOpen()
    {
        State = LevelItemState.Open;
        // The button's normalSprite is set together with the sprite, so the button's normal state
        // shows the same image.
        GetComponentInChildren<UISprite>().spriteName = "Normal";
        this.GetComponent<UIButton>().normalSprite="Normal";
        GetComponent<UIButton>().hover = new Color(255, 255, 255);
        this.transform.Find("LevelLabel").gameObject.SetActive(true);
    }
    public void DoLock()
    {
       State = LevelItemState.Lock;
        GetComponentInChildren<UISprite>().spriteName = "Star 0";
        this.GetComponent<UIButton>().normalSprite = "Star 0";
        GetComponent<UIButton>().hover = new Color(255, 255, 255);
        this.transform.Find("LevelLabel").gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets State to Ranked first. A value of 0 falls back to the open look and the Open state, and
    /// a number outside 0 to 3 leaves State as Ranked without changing any sprite. SetStar never
    /// touches the LevelLabel child.
    /// </summary>
    public void SetStar(int number)
    {
        State = LevelItemState.Ranked;
        if (number==0)
        {
            GetComponentInChildren<UISprite>().spriteName = "Normal";
            this.GetComponent<UIButton>().normalSprite = "Normal";
            GetComponent<UIButton>().hover = new Color(255, 255, 255);
            State = LevelItemState.Open;
        }
        if (number==1)
        {
            GetComponentInChildren<UISprite>().spriteName = "Star 1";
            this.GetComponent<UIButton>().normalSprite = "Star 1";
            GetComponent<UIButton>().hover = new Color(255, 255, 255);
        }
        if (number==2)
        {
            GetComponentInChildren<UISprite>().spriteName = "Star 2";
            this.GetComponent<UIButton>().normalSprite = "Star 2";
            GetComponent<UIButton>().hover = new Color(255, 255, 255);
        }
        if (number==3)
        {
            GetComponentInChildren<UISprite>().spriteName = "Star 3";
            this.GetComponent<UIButton>().normalSprite = "Star 3";
            GetComponent<UIButton>().hover = new Color(255, 255, 255);
        }
    }
    
    public void OnClick()
    {
    }
}

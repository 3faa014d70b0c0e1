/*
 * Dialog telling the player that more stars are needed. Setup pauses play when in the play scene,
 * copies the message, the star count text and the callback from a MoreStarsDialogParam, and hides
 * the background. WalkedIn slides the dialog in from x 2000 over 0.4 s and shows the background
 * only once the slide finishes; WalkedOut hides the background, resumes play and moves the dialog
 * up to y 2000. OK hides the dialog and then runs the callback; unlock opens the shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreStarsDialog : BaseDialog {

    public Text message;
    public Text starText;
    public GameObject background;

    public System.Action action;

    public override void Setup(DialogParams _dialogParams)
    {
        if (SingletonMono<DataManager>.instance.isInPlayingScene)
        {
            SingletonMono<GameManager>.instance.gameState = GameState.Pause;
        }
        background.SetActive(false);
        // The as cast yields null for any other parameter type, so a different DialogParams throws
        // on the field access.
        message.text = (_dialogParams as MoreStarsDialogParam).message;
        starText.text = (_dialogParams as MoreStarsDialogParam).starCountText;
        action = (_dialogParams as MoreStarsDialogParam).action;
    }

    public void OnButtonOK()
    {
        DialogManager.Hide();
        if (action != null)
        {
            action();
        }
    }

    public void OnUnlockButton()
    {
        DialogManager.Hide();
        ViewManager.SwitchView(ViewIndex.ShopView);
    }

    override public void WalkedIn()
    {   
        transform.FindChild("NewUIDialog").GetComponent<Canvas>().worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        iTween.MoveFrom(gameObject, iTween.Hash("y", 0, "x", 2000, "islocal", true, "time", 0.4f,
                                                    "easetype", iTween.EaseType.linear, "oncomplete", "OnFinishWalkedIn", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// iTween calls this by the name given as oncomplete, so renaming the method silently breaks
    /// the callback.
    /// </summary>
    void OnFinishWalkedIn()
    {
        background.SetActive(true);
    }

    override public void WalkedOut()
    {
        background.SetActive(false);
        if (SingletonMono<DataManager>.instance.isInPlayingScene)
        {
            SingletonMono<GameManager>.instance.gameState = GameState.Playing;
        }
        Vector3[] _pathForBlockAnimDiamond = new Vector3[2]{
                                                    transform.localPosition,
                                                    new Vector3(0, 2000, 0),
                                            };
        iTween.MoveTo(gameObject, iTween.Hash("path", _pathForBlockAnimDiamond, "islocal", true, "movetopath", false, "time", WalkOutEffect(), "easetype", iTween.EaseType.linear));
    }

}

/*
 * Defines the parameter object for a tutorial OK dialog and the dialog itself. Setup always pauses
 * the game, even outside the play scene, and stores the message and the optional callback.
 * WalkedIn points the canvas at the UICamera and slides in from y -1000; WalkedOut resumes play
 * and slides down to y -1300. OK runs the callback through HideAndRun when one is set, and
 * otherwise just hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialOKDialogParam : DialogParams
{
    public string message;
    public System.Action action;
    /// <summary>
    /// action defaults to null, in which case OK only hides the dialog.
    /// </summary>
    public TutorialOKDialogParam(string message, System.Action action = null)
    {
        this.message = message;
        this.action = action;
    }
}
public class TutorialOKDialog : BaseDialog {

    public Text message;
    public System.Action action;

    public override void Setup(DialogParams _dialogParams)
    {
        SingletonMono<GameManager>.instance.gameState = GameState.Pause;
        message.text = (_dialogParams as TutorialOKDialogParam).message;
        action = (_dialogParams as TutorialOKDialogParam).action;
    }

    public void OnButtonOK()
    {
        if (action != null)
        {
            DialogManager.HideAndRun(this, action);
        }
        else
        {
            DialogManager.Hide();
        }
    }

    override public void WalkedIn()
    {
        Camera uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        Transform _content = transform.FindChild("Content").FindChild("NewTutorUIDialog");
        _content.GetComponent<Canvas>().worldCamera = uiCamera;
        // The slide-in duration comes from WalkInEffect, so it follows the base dialog's timing.
        iTween.MoveFrom(gameObject, iTween.Hash("y", -1000, "x", 0, "islocal", true, "time", WalkInEffect()));
    }

    override public void WalkedOut()
    {
        SingletonMono<GameManager>.instance.gameState = GameState.Playing;
        Vector3[] _pathForBlockAnimDiamond = new Vector3[2]{
                                                    transform.localPosition,
                                                    new Vector3(0, -1300, 0),
                                            };
        iTween.MoveTo(gameObject, iTween.Hash("path", _pathForBlockAnimDiamond, "islocal", true, "movetopath", false, "time", WalkOutEffect(), "easetype", iTween.EaseType.linear));
    }
}

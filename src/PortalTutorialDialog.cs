/*
 * Single-step tutorial dialog for portals. Setup pauses play in the play scene, takes the message
 * and callback from a BasicOKDialogParam, and points the canvas at the UICamera. The public
 * helpers animate board candies with iTween and the portals and choose marker with Spine. Next
 * shows the game controls, hides the dialog and runs the callback; close also returns to the Home
 * scene when in play. WalkedOut resumes play, and all walk timings are zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
public class PortalTutorialDialog : BaseDialog {

    public Text message;
    public Button btnNext;
    public System.Action action;
    public SkeletonAnimation portal1;
    public SkeletonAnimation portal2;
    public SkeletonAnimation step1ChosenAnim;

    public Transform board;

    public void HideCandy1()
    {
        GameObject candy1 = board.FindChild("item01").gameObject;
        // The scale reaches zero in 0.5 s while the spin to 720 degrees takes 1 s, so the candy is
        // already invisible when the rotation ends.
        iTween.ScaleTo(candy1, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.linear));
        iTween.RotateTo(candy1, iTween.Hash("z", 720, "time", 1f, "easetype", iTween.EaseType.linear));


    }

    public void ShowCandy1()
    {
        GameObject candy1 = board.FindChild("item01").gameObject;
        iTween.RotateTo(candy1, iTween.Hash("z", 720, "time", 1f, "easetype", iTween.EaseType.linear));
        // A scale of 100 is the visible size these helpers use; it grows back over 0.5 s.
        iTween.ScaleTo(candy1, iTween.Hash("scale", 100 * Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.linear));


    }

    public void HidePortal1()
    {
        // Reset clears the skeleton before the non-looping disappear animation starts.
        portal1.Reset();
        portal1.state.SetAnimation(0, "portal_pink_disappear", false);
    }

    public void ShowCandy2()
    {
        // This is the "item22" candy, which reappears at the second portal.
        GameObject candy2 = board.FindChild("item22").gameObject;
        iTween.ScaleTo(candy2, iTween.Hash("scale", 100 * Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.linear));
        iTween.RotateTo(candy2, iTween.Hash("z", 720, "time", 1f, "easetype", iTween.EaseType.linear));
    }

    public void HidePortal2()
    {

        portal2.Reset();
        portal2.state.SetAnimation(0, "portal_pink_disappear", false);
    }

    public void PlayChooseAnimForStep1()
    {
        // The CHOOSE animation loops until ResetAnim sets IDLE again.
        step1ChosenAnim.state.SetAnimation(0, "CHOOSE", true);
    }

    public void ResetAnim()
    {
        // Puts the marker back to looping IDLE and both portals back to looping portal_pink.
        step1ChosenAnim.Reset();
        step1ChosenAnim.state.SetAnimation(0, "IDLE", true);
        portal1.Reset();
        portal1.state.SetAnimation(0, "portal_pink", true);
        portal2.Reset();
        portal2.state.SetAnimation(0, "portal_pink", true);
        // Hides item22 by giving it zero scale, so ShowCandy2 can grow it back to 100.
        board.FindChild("item22").localScale = Vector3.zero;
    }

    public override void Setup(DialogParams _dialogParams)
    {
        if (SingletonMono<DataManager>.instance.isInPlayingScene)
        {
            SingletonMono<GameManager>.instance.gameState = GameState.Pause;
        }
        // The as cast yields null for any other parameter type, so the dialog needs a
        // BasicOKDialogParam.
        message.text = (_dialogParams as BasicOKDialogParam).message;
        action = (_dialogParams as BasicOKDialogParam).action;
        transform.FindChild("NewUIBasicTutorialDialog").GetComponent<Canvas>().worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
    }

    public void OnClickNextBtn()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        SingletonMono<GameManager>.instance.ShowUIControls();

        DialogManager.Hide();
        if (action != null)
        {
            action();
        }
    }

    public void OnClickCloseBtn()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        // In the play scene, closing loads Home through an empty view and then opens the level
        // package view; the dialog is hidden either way.
        if (SingletonMono<DataManager>.instance.isInPlayingScene)
        {
            ViewManager.SwitchView(ViewIndex.EmptyView, () =>
            {
                TransitionManager.Instance.LoadScene("Home", true, () =>
                {
                    ViewManager.SwitchView(ViewIndex.LevelPackageView);
                    SingletonMono<GUIManager>.instance.PlayToHome();
                });
            });
        }
        DialogManager.Hide();
    }

    override public void WalkedIn()
    {

    }

    override public void WalkedOut()
    {
        if (SingletonMono<DataManager>.instance.isInPlayingScene)
        {
            SingletonMono<GameManager>.instance.gameState = GameState.Playing;
        }
    }

    override public float WalkIn()
    {
        return 0f;
    }

    override public float WalkOut()
    {
        return 0f;
    }

    override public float WalkOutEffect()
    {
        return 0f;
    }
    override public float WalkInEffect()
    {
        return 0f;
    }
}

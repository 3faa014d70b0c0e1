/*
 * Single-step tutorial dialog for the slot wheel. Its helpers move a choose marker from candy 1 to
 * candy 2, mark a row or a colour group as complete, and play the wheel's spin, idle and happy
 * Spine animations. Setup, Next, close and WalkedOut follow the same pause, callback and
 * Home-return flow as the portal tutorial, and every walk timing is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class SlotWheelTutorialDialog : BaseDialog {

    public Text message;
    public Button btnNext;
    public System.Action action;
    public SkeletonAnimation spineAnim;
    public SkeletonAnimation candy1ChosenAnim;
    public SkeletonAnimation candy2ChosenAnim;

    public Transform board;

    public void PlayCandy1ChosenAnim()
    {
        candy1ChosenAnim.Reset();
        candy1ChosenAnim.state.SetAnimation(0, "CHOOSE", true);
    }

    public void PlayCandy2ChosenAnim()
    {
        // Candy 1 goes back to looping IDLE, so that only candy 2 shows CHOOSE.
        candy1ChosenAnim.Reset();
        candy1ChosenAnim.state.SetAnimation(0, "IDLE", true);

        candy2ChosenAnim.Reset();
        candy2ChosenAnim.state.SetAnimation(0, "CHOOSE", true);
    }

    public void PlayAnimForRowMatched()
    {
        // The row is item01, item11 and item21; each must exist with a Civilization component.
        board.FindChild("item01").GetComponent<Civilization>().ShowCompleteAnim();
        board.FindChild("item11").GetComponent<Civilization>().ShowCompleteAnim();
        board.FindChild("item21").GetComponent<Civilization>().ShowCompleteAnim();
    }

    public void PlayAnimForColorGroupMatched()
    {
        // The colour group is item01, item12 and item02.
        board.FindChild("item01").GetComponent<Civilization>().ShowCompleteAnim();
        board.FindChild("item12").GetComponent<Civilization>().ShowCompleteAnim();
        board.FindChild("item02").GetComponent<Civilization>().ShowCompleteAnim();
    }

    public void PlaySlotWheelAnim()
    {
        spineAnim.Reset();
        spineAnim.state.SetAnimation(0, "SLOT", false);
    }

    public void PlaySlotWheelIdle()
    {
        // Unlike the other wheel helpers this skips Reset, so the idle loop simply replaces
        // whatever runs on track 0.
        spineAnim.state.SetAnimation(0, "IDLE", true);
    }

    public void PlaySlotWheelHappy()
    {
        spineAnim.Reset();
        spineAnim.state.SetAnimation(0, "HAPPY", false);
        // IDLE is queued on track 0 with a 1.5 s delay, so it loops after the one-shot HAPPY.
        spineAnim.state.AddAnimation(0, "IDLE", true, 1.5f);
    }

    public void ResetAnim()
    {
        // Both markers go back to looping IDLE; the wheel animation is left as it is.
        candy1ChosenAnim.Reset();
        candy1ChosenAnim.state.SetAnimation(0, "IDLE", true);

        candy2ChosenAnim.Reset();
        candy2ChosenAnim.state.SetAnimation(0, "IDLE", true);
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

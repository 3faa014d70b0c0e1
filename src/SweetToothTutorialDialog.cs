/*
 * Two-step tutorial dialog for the sweet tooth mechanic, built on the same curStep flow as the
 * pirate witch tutorial. Setup pauses play in the play scene, takes the message and callback from
 * a BasicOKDialogParam, caches the Animator and lays out step 1. Next moves to step 2 and pushes
 * it into the Animator's step parameter; a second Next shows the controls, hides the dialog and
 * runs the callback. Rewatch returns to step 1. Helpers drive the character's Spine animations, a
 * candy bubble and a matched row.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class SweetToothTutorialDialog : BaseDialog {

    public Text message;
    public Button btnNext;
    public Button btnRewatch;
    public System.Action action;
    public SkeletonAnimation tackeAnim;
    public SkeletonAnimation tackeToungeAnim;
    public SkeletonAnimation step1ChosenAnim;

    public Transform board;
    public GameObject candyBubble;


    Animator tutorAnim;
    private int curStep = 1;

    public void ShowCandyBubble()
    {
        // The bubble grows to full size with a bounce over 0.5 s; neither Rewatch nor ResetAnim
        // changes its scale back.
        iTween.ScaleTo(candyBubble, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easeType", iTween.EaseType.easeOutBounce));
    }


    public void ShowTackeIdleAnim()
    {
        tackeAnim.Reset();
        tackeAnim.state.SetAnimation(0, "idle", true);
    }

    public void ShowTackeAttackAnim()
    {
        // Without Reset, eat plays once from the current pose.
        tackeAnim.state.SetAnimation(0, "eat", false);
    }

    public void ShowTackeHappyAnim()
    {
        tackeAnim.state.SetAnimation(0, "happy", true);
    }

    public void PlayAnimForStep2Matched()
    {
        // The matched cells are item12, item11 and item10; each needs a Civilization component.
        board.FindChild("item12").GetComponent<Civilization>().ShowCompleteAnim();
        board.FindChild("item11").GetComponent<Civilization>().ShowCompleteAnim();
        board.FindChild("item10").GetComponent<Civilization>().ShowCompleteAnim();
    }

    public void PlayChooseAnimForStep1()
    {
        step1ChosenAnim.state.SetAnimation(0, "CHOOSE", true);
    }

    public void HideTacke()
    {
        tackeAnim.Reset();
        // DISAPPEAR plays once; ResetAnim later reactivates the object and returns it to the
        // looping idle.
        tackeAnim.state.SetAnimation(0, "DISAPPEAR", false);
    }

    public void ResetAnim()
    {
        step1ChosenAnim.Reset();
        step1ChosenAnim.state.SetAnimation(0, "IDLE", true);
        // The object is reactivated before the animation reset, so the character shows again after
        // HideTacke.
        tackeAnim.gameObject.SetActive(true);
        tackeAnim.Reset();
        tackeAnim.state.SetAnimation(0, "idle", true);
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
        tutorAnim = GetComponent<Animator>();
        // curStep starts at 1, so this replaces the message just set with the localized step 1
        // text.
        ArrangeButtonsAndText();
        transform.FindChild("NewUIBasicTutorialDialog").GetComponent<Canvas>().worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
    }

    public void OnClickNextBtn()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        // curStep only holds 1 or 2: from 1, Next moves to 2; from 2, it closes the dialog.
        if (curStep < 2)
        {
            curStep = curStep + 1;
            ArrangeButtonsAndText();
            tutorAnim.SetInteger("step", curStep);
        }
        else
        {

            SingletonMono<GameManager>.instance.ShowUIControls();
            DialogManager.Hide();
            if (action != null)
            {
                action();
            }
        }
    }

    public void OnClickRewatchBtn()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();

        // Unlike the pirate witch dialog, rewatching hides nothing here and only resets the step.
        curStep = 1;
        ArrangeButtonsAndText();
        tutorAnim.SetInteger("step", curStep);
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

    void ArrangeButtonsAndText()
    {
        // Step 1 centres Next alone; step 2 shows Rewatch at x -150 and Next at x 150.
        if (curStep < 2)
        {
            btnRewatch.gameObject.SetActive(false);
            btnNext.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -580);
        }
        else
        {
            btnRewatch.gameObject.SetActive(true);
            btnRewatch.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, -580);
            btnNext.GetComponent<RectTransform>().anchoredPosition = new Vector2(150, -580);
        }

        switch (curStep)
        {
            case 1:
                message.text = LocalizationManager.StringForKey("Samael’s favourite candy is some where in highlighted area.");
                break;
            case 2:
                message.text = LocalizationManager.StringForKey("Use logic to help him to find it!");
                break;
            default:
                break;
        }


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

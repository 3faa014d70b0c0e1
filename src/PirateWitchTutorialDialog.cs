/*
 * Two-step tutorial dialog for the pirate witch mechanic. Setup pauses play in the play scene,
 * takes the message and callback from a BasicOKDialogParam, caches the Animator and lays out step
 * 1. Next raises curStep to 2, redoes the layout and text, and pushes the step into the Animator's
 * step parameter; a second Next shows the game controls, hides the dialog and runs the callback.
 * Rewatch goes back to step 1. All four walk timings return zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
public class PirateWitchTutorialDialog : BaseDialog {

    public Text message;
    public Button btnNext;
    public Button btnRewatch;
    public System.Action action;
    public GameObject hintBubble;
    public GameObject rowHighlight;

    public Transform board;
    private int curStep = 1;



    Animator tutorAnim;

    public void PlayAnimForStep2Matched()
    {
        // Each of the cells item01, item11 and item21 must exist on the board and carry a
        // Civilization component.
        board.FindChild("item01").GetComponent<Civilization>().ShowCompleteAnim();
        board.FindChild("item11").GetComponent<Civilization>().ShowCompleteAnim();
        board.FindChild("item21").GetComponent<Civilization>().ShowCompleteAnim();
    }

    public void ShowHintBubble()
    {
        // The negative x scale makes the bubble appear mirrored horizontally; HideHintBubble sets
        // the scale to zero to hide it again.
        iTween.ScaleTo(hintBubble.gameObject, iTween.Hash("scale", new Vector3(-0.8f, 0.8f, 1f), "time", 0.5f, "easeType", iTween.EaseType.easeOutBounce));
    }


    public void HideHintBubble()
    {
        hintBubble.gameObject.transform.localScale = Vector3.zero;
    }

    public void ResetAnim()
    {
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
        // curStep only ever holds 1 or 2: from 1, Next moves to 2; from 2, it closes the dialog.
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

        HideHintBubble();
        curStep = 1;
        ArrangeButtonsAndText();
        tutorAnim.SetInteger("step", curStep);
    }

    public void OnClickCloseBtn()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        // In the play scene, closing leaves through an empty view for the Home scene and then
        // opens the level package view; the dialog is hidden in either case.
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
        // Step 1 shows Next alone and centred; step 2 shows Rewatch 150 units to the left and Next
        // 150 units to the right.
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
                message.text = LocalizationManager.StringForKey("Black Hat can give you hint about the location of her treasure");
                break;
            case 2:
                message.text = LocalizationManager.StringForKey("Place a candy on the location of the treasure chest to claim the treasure");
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

/*
 * Walks the player through three rules: rows, columns and color groups. curStep (1 to 3) drives
 * the message, the highlight shown, the button layout and the Animator's "step" parameter. Setup
 * takes a BasicOKDialogParam, clears the first-play flag and lays out step 1. Next advances a
 * step; on step 3 it closes the dialog, restores in-game controls or loads the Play scene, and
 * then runs the action. Rewatch returns to step 1. Zero walk times and empty walk hooks make the
 * dialog appear and leave without sliding.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicTutorialDialog : BaseDialog
{
	public Text message;
	public Text actionTitle;
	public Button btnNext;
	public Button btnRewatch;
	public System.Action action;

	public SkeletonAnimation step13ChosenAnim;
	public SkeletonAnimation step2ChosenAnim;

	public Transform board;
	public GameObject rowHighlight;
	public GameObject colunmHighlight;
	public GameObject groupHighlight;

	private int curStep = 1;
	private Animator tutorAnim;

	/// <summary>
	/// board needs children with these exact names, each carrying a Civilization component.
	/// </summary>
	public void PlayAnimForStep1Matched ()
	{
		board.FindChild ("item01").GetComponent<Civilization> ().ShowCompleteAnim ();
		board.FindChild ("item11").GetComponent<Civilization> ().ShowCompleteAnim ();
		board.FindChild ("item21").GetComponent<Civilization> ().ShowCompleteAnim ();
	}

	public void PlayAnimForStep2Matched ()
	{
		board.FindChild ("item12").GetComponent<Civilization> ().ShowCompleteAnim ();
		board.FindChild ("item11").GetComponent<Civilization> ().ShowCompleteAnim ();
		board.FindChild ("item10").GetComponent<Civilization> ().ShowCompleteAnim ();
	}

	public void PlayAnimForStep3Matched ()
	{
		board.FindChild ("item01").GetComponent<Civilization> ().ShowCompleteAnim ();
		board.FindChild ("item02").GetComponent<Civilization> ().ShowCompleteAnim ();
		board.FindChild ("item12").GetComponent<Civilization> ().ShowCompleteAnim ();
	}

	public void PlayChooseAnimForStep13 ()
	{
		step13ChosenAnim.state.SetAnimation (0, "CHOOSE", true);
	}

	public void PlayChooseAnimForStep2 ()
	{
		step2ChosenAnim.state.SetAnimation (0, "CHOOSE", true);
	}

	/// <summary>
	/// Reset clears both skeletons before IDLE is set looping on track 0.
	/// </summary>
	public void ResetAnim ()
	{
		step13ChosenAnim.Reset ();
		step2ChosenAnim.Reset ();

		step13ChosenAnim.state.SetAnimation (0, "IDLE", true);
		step2ChosenAnim.state.SetAnimation (0, "IDLE", true);
	}

	public override void Setup (DialogParams _dialogParams)
	{
		// ArrangeButtonsAndHighlight sets message.text again for the current step, so the text
		// shown comes from there.
		message.text = (_dialogParams as BasicOKDialogParam).message;
		action = (_dialogParams as BasicOKDialogParam).action;

		if (SingletonMono<DataManager>.instance.FirstTimePlayGame) {
			SingletonMono<DataManager>.instance.FirstTimePlayGame = false;
		}

		tutorAnim = GetComponent<Animator> ();
	
		ArrangeButtonsAndHighlight ();
		transform.FindChild ("NewUIBasicTutorialDialog").GetComponent<Canvas> ().worldCamera = GameObject.Find ("UICamera").GetComponent<Camera> ();
	}

	public void OnClickNextBtn ()
	{
		SingletonMono<AudioManager>.instance.ButtonPlay ();
		// Worked case: starting at 1, clicks move to 2 and then to 3; a click at 3 closes the
		// dialog instead.
		if (curStep < 3) {
			curStep++;
			ArrangeButtonsAndHighlight ();
			tutorAnim.SetInteger ("step", curStep);
		} else {
			DialogManager.Hide ();
			if (SingletonMono<DataManager>.instance.isInPlayingScene) {
				SingletonMono<GameManager>.instance.ShowUIControls ();
			} else {
				// Outside the playing scene, Play is loaded only when a level record is set.
				if (SingletonMono<DataManager>.instance.curLevelRecord != null) {
					ViewManager.SwitchView (ViewIndex.EmptyView, delegate {
						TransitionManager.Instance.LoadScene ("Play");
					});
				}	
			}
			// The action runs after Hide and after any scene switch has been requested.
			if (action != null) {
				action ();
			}
		}
	}

	public void OnClickRewatchBtn ()
	{
		SingletonMono<AudioManager>.instance.ButtonPlay ();
		curStep = 1;
		ArrangeButtonsAndHighlight ();
		tutorAnim.SetInteger ("step", curStep);
	}

	/// <summary>
	/// Unlike Next on step 3, closing never runs the action or loads a scene.
	/// </summary>
	public void OnClickCloseBtn ()
	{
		SingletonMono<AudioManager>.instance.ButtonPlay ();
		if (SingletonMono<DataManager>.instance.isInPlayingScene) {
			SingletonMono<GameManager>.instance.ShowUIControls ();
		}
		DialogManager.Hide ();
	}

	private void ArrangeButtonsAndHighlight ()
	{
		// Steps 1 and 2 hide Rewatch and center Next at (0, -580). Step 3 shows Rewatch at x -150
		// and moves Next to x 150.
		if (curStep < 3) {
			btnRewatch.gameObject.SetActive (false);
			btnNext.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -580f);
		} else {
			btnRewatch.gameObject.SetActive (true);
			btnRewatch.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-150f, -580f);
			btnNext.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (150, -580f);
		}

		// Each step turns on exactly one of the three highlights.
		switch (curStep) {
		case 1:
			message.text = LocalizationManager.StringForKey ("Unique candies each row. No repeating candy on any row.");
			rowHighlight.SetActive (true);
			colunmHighlight.SetActive (false);
			groupHighlight.SetActive (false);
			break;
		case 2:
			message.text = LocalizationManager.StringForKey ("Unique candies each column. No repeating candy on any column.");
			rowHighlight.SetActive (false);
			colunmHighlight.SetActive (true);
			groupHighlight.SetActive (false);
			break;
		case 3:
			message.text = LocalizationManager.StringForKey ("Unique candies each color group. No repeating candy on any color group.");
			groupHighlight.SetActive (true);
			colunmHighlight.SetActive (false);
			rowHighlight.SetActive (false);
			break;
		default:
			break;
		}
	}

	public override void WalkedIn ()
	{
	}

	public override void WalkedOut ()
	{
	}
	/// <summary>
	/// These zero durations, together with the empty overrides above, replace the base slide
	/// timing.
	/// </summary>
	public override float WalkIn() {
		return 0f;
	}

	public override float WalkOut() {
		return 0f;
	}

	public override float WalkOutEffect() {
		return 0f;
	}

	public override float WalkInEffect() {
		return 0f;
	}
 
}

using UnityEngine;

/// <summary>
/// The in-game hint of a first-time player's first level: shown when the tutorial view is closed
/// in the playing scene, hidden by the first correct placement.
/// </summary>
public class TutorialManager : SingletonMono<TutorialManager>
{
	/// <summary>
	/// The hint overlay that points the player at the board.
	/// </summary>
	public GameObject tutorialHint;

	/// <summary>
	/// True while the hint is shown.
	/// </summary>
	public bool IsTutorialMode { get; private set; }

	public void ShowTutorial ()
	{
		IsTutorialMode = true;
		tutorialHint.SetActive (true);
		SingletonMono<GameManager>.instance.ShowTextMessage (LocalizationManager.StringForKey (TutorialConst.BASIC_TUTORIAL_SPEECH_1));
	}

	public void HideTutorial ()
	{
		IsTutorialMode = false;
		tutorialHint.SetActive (false);
	}
}

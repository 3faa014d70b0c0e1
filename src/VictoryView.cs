using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown after a won level: saves the level's stars (which unlocks the next level) and best score,
/// sends them to the server when the player is logged in, shows the result with the friends'
/// ranking of the level, and offers the next level or home. Random mode levels are not story
/// progress, so they are shown but not saved.
/// </summary>
public class VictoryView : View
{
	public Text title;
	public Text score;
	/// <summary>
	/// One object per star; the first storyLevelStarNum are shown.
	/// </summary>
	public GameObject[] stars;
	public VictoryRankingScrollview rankingScrollview;

	private bool rankingStarted;

	public override void Setup (ViewParams viewParams)
	{
		// Activating the ranking the first time runs its Start, which loads it; it stays off until
		// the server has this result.
		rankingScrollview.gameObject.SetActive (false);
	}

	public override void WalkedIn ()
	{
		gameObject.SetActive (true);
		SetupCanvasCamera ();
		SingletonMono<GameManager>.instance.HideUIControls ();

		DataManager data = SingletonMono<DataManager>.instance;
		if (data.PlayingRandomMode) {
			title.text = "Random";
			ShowRanking ();
		} else {
			title.text = LocalizationManager.StringForKey ("Stage") + " " + data.curLevelChoose.ToString ();
			SaveResult (data);
		}
		score.text = data.score.ToString ();
		for (int i = 0; i < stars.Length; i++) {
			stars [i].SetActive (i < data.storyLevelStarNum);
		}
		base.WalkedIn ();
	}

	void SaveResult (DataManager data)
	{
		data.SaveStoryLevel (data.curMechanic, data.curLevelChoose, data.storyLevelStarNum);
		data.SaveStoryLevelScore (data.curMechanic, data.curLevelChoose, data.score);
		if (data.CanPlayRandomMode) {
			data.SaveUnlockStatusOfMechanic (GameMechanic.RandomMode, true);
		}

		if (UserManager.PlayerProfile != null) {
			// Sends the saved best, as the profile sync does.
			MechanicLevelInfo info = new MechanicLevelInfo (data.curMechanic, data.curLevelChoose);
			GameService gameService = new GameService ();
			StartCoroutine (gameService.UpdateLevelInfoMethod (info.packId, info.id, info.score, info.star, info.rule, response => ShowRanking ()));
		} else {
			ShowRanking ();
		}
	}

	void ShowRanking ()
	{
		rankingScrollview.gameObject.SetActive (true);
		if (rankingStarted && GameServices.ServiceUtils.CheckInternetConnectionWithoutAlert (false)) {
			rankingScrollview.StartCoroutine (rankingScrollview.LoadRankingData ());
		}
		rankingStarted = true;
	}

	public void OnNextButtonClick ()
	{
		SingletonMono<AudioManager>.instance.ButtonPlay ();
		SingletonMono<DataManager>.instance.retryLevel = false;
		SingletonMono<DataManager>.instance.nextLevel = true;
		if (SingletonMono<DataManager>.instance.PlayingRandomMode) {
			SingletonMono<DataManager>.instance.SetupLevelForRandomMode ();
		} else {
			ViewManager.SwitchView (ViewIndex.EmptyView, () => {
				SingletonMono<DataManager>.instance.SetupNextLevelForCurrentMechanic ();
				TransitionManager.Instance.LoadScene ("Play", true);
			});
		}
	}

	public void OnHomeButtonClick ()
	{
		SingletonMono<AudioManager>.instance.bgmIngame.Stop ();
		SingletonMono<AudioManager>.instance.ButtonPlay ();
		Time.timeScale = 1;
		SingletonMono<GUIManager>.instance.inGameUI.GetComponent<InGame> ().OnControlButtonClick (true);
		SingletonMono<GameManager>.instance.gameState = GameState.GameOver;

		ViewManager.SwitchView (ViewIndex.EmptyView, () => {
			TransitionManager.Instance.LoadScene ("Home", true, () => {
				SingletonMono<GUIManager>.instance.PlayToHome ();
				ViewManager.SwitchView (ViewIndex.LevelPackageView);
			});
		});
	}

	void SetupCanvasCamera ()
	{
		Camera cam = GameObject.Find ("UICamera").GetComponent<Camera> ();
		Transform unityNewUI = transform.FindChild ("Content").FindChild ("UnityNewUI");
		unityNewUI.GetComponent<Canvas> ().worldCamera = cam;
	}
}

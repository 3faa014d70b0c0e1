/*
 * Builds the Home scene in code. Build always makes the scene's two cameras, but builds the Game
 * hierarchy only when no object named Game is found, so coming back to Home after another scene
 * does not duplicate the managers. Persistent creates each manager on its own child of Game, then
 * the GUI object with its main UI, level HUD, loading indicator, timer and tutorial parts, and
 * last the views and dialogs. Later steps read objects made by earlier ones, so the order matters.
 */
using UnityEngine;

/// <summary>
/// The "Home" scene: its cameras and, the first time, the managers, the views and the dialogs,
/// which are kept across scene loads (DontDestroyOnLoad).
/// </summary>
public static class HomeScene
{
	public static void Build()
	{
		Cameras();
		if (GameObject.Find("Game") == null)
		{
			Persistent();
		}
	}

	/// <summary>Each scene has a main camera and the "UICamera" that the views and dialogs look up.</summary>
	public static void Cameras()
	{
		GameObject main = Make.Go("Main Camera");
		main.tag = "MainCamera";
		// An orthographic size is half the visible height in world units, so the main camera shows
		// 12.8 units top to bottom and the UI camera 2.
		main.Add<Camera>(c => c.orthographicSize = 6.4f);
		GameObject ui = Make.Go("UICamera");
		ui.Add<Camera>(c => c.orthographicSize = 1f);
		ui.Add<UICamera>();
	}

	private static void Persistent()
	{
		Transform game = Make.Go("Game").transform;
		Object.DontDestroyOnLoad(game.gameObject);

		Make.Go("DataManager", game).Add<DataManager>();
		Make.Go("LocalizationManager", game).Add<LocalizationManager>();
		Make.Go("AudioManager", game).Add<AudioManager>(a =>
		{
			// Each sound slot gets its own child AudioSource named after it; matchComboSound takes
			// that child's GameObject instead of the source.
			a.bgm = Sound(a.transform, "bgm");
			a.bgmIngame = Sound(a.transform, "bgmIngame");
			a.button = Sound(a.transform, "button");
			a.win = Sound(a.transform, "win");
			a.gameOver = Sound(a.transform, "gameOver");
			a.correct = Sound(a.transform, "correct");
			a.wrong = Sound(a.transform, "wrong");
			a.matchSingleSound = Sound(a.transform, "matchSingle");
			a.clickCandy = Sound(a.transform, "clickCandy");
			a.starPopupSound = Sound(a.transform, "starPopup");
			a.matchComboSound = Sound(a.transform, "matchCombo").gameObject;
		});
		Make.Go("UserManager", game).Add<UserManager>();
		Make.Go("KPIManager", game).Add<KPIManager>();
		Make.Go("IAPManager", game).Add<IAPManager>();
		Make.Go("GameCenterManager", game).Add<GameCenterManager>();
		Make.Go("ConfigDataManager", game).Add<ConfigDataManager>();
		Make.Go("Client", game).Add<Client>();
		Make.Go("GeneralAdsManager", game).Add<GeneralAdsManager>();
		Make.Go("PushNotificationManager", game).Add<PushNotificationManager>();
		Make.Go("EffectManager", game).Add<EffectManager>();

		GameObject gui = Make.Ui("GUI", game);
		GUIManager guiManager = gui.Add<GUIManager>();
		guiManager.mainUI = Make.Ui("MainUI", gui.transform).Add<MainUI>();
		guiManager.inGameUI = Interface.InGameHud(gui.transform);
		// The indicator is a Text, which the look command reads through GetComponent<Text>; it
		// starts hidden.
		guiManager.LoadingIndicator = Make.Text(gui.transform, "LoadingIndicator", "Loading...").gameObject;
		guiManager.LoadingIndicator.SetActive(false);
		// The move text is made under MainUI, so mainUI has to be assigned before this line.
		gui.Add<TimerManager>(t => t.mainMoveText = Make.Text(guiManager.mainUI.transform, "MoveText").gameObject);
		gui.Add<TutorialManager>(t =>
		{
			t.tutorialHint = Make.Ui("TutorialHint", gui.transform);
			t.tutorialHint.SetActive(false);
		});
		// Views and dialogs come last, after GUIManager and its parts exist.
		Interface.Views(Make.Ui("ViewManager", gui.transform).Add<ViewManager>());
		Interface.Dialogs(Make.Ui("DialogManager", gui.transform).Add<DialogManager>());
	}

	private static AudioSource Sound(Transform parent, string name)
	{
		return Make.Go(name, parent).Add<AudioSource>();
	}
}

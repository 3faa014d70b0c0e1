/*
 * Drives the full game through Session. "press" calls a named method on a named object, "wait"
 * advances time in seconds, "look" prints the screen as text, and "tap" and "Type" feed board
 * cells and input fields. After these commands, the tests check PlayerPrefs, the managers' state,
 * the active scene and the current view. Each test builds its own Session, which resets the
 * engine. Dismiss closes the dialogs that a first start opens. Some tests set view fields directly
 * before switching to a view, to reach screens or layouts that no button leads to.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start and the screens around play, driven as Player drives them.</summary>
public class StartTests
{
	[Fact]
	public void StartShowsHomeAndTheFacebookSuggestionOnce()
	{
		Session first = new Session();
		string look = first.Do("look");
		Assert.Contains("View: HomeView", look);
		Assert.Contains("Dialog: LoginFacebookDialog", look);
		Assert.Contains(LocalizationManager.StringForKey("Login"), look);
		// The first start writes the Classic mechanic key into PlayerPrefs.
		Assert.True(PlayerPrefs.HasKey("KEY_MECHANIC_1"));
		Assert.True(AudioManager.instance.bgm.isPlaying);
		// The prefs are saved so that the second Session, started on the same folder, finds what
		// the first start wrote and skips the suggestion.
		PlayerPrefs.Save();

		Session again = new Session(prefsFolder: first.prefs);
		Assert.DoesNotContain("LoginFacebookDialog", again.Do("look"));
	}

	[Fact]
	public void HomeMenuFoldsAndSettingsToggleTheVolumes()
	{
		Session game = new Session().Dismiss();
		StringWriter urls = new StringWriter();
		// OpenURL writes its address to this writer instead of opening anything.
		Application.UrlSink = urls;
		game.Do("press HomeView OnMoreGameButtonClick");
		Assert.Contains("OpenURL: http://www.moregames.example", urls.ToString());

		game.Do("press HomeView OnSettingsButtonClick", "wait 1", "press HomeView OnButtonSound", "press HomeView OnButtonMusic");
		// The fallbacks passed (1 and 0.6) differ from 0, so these asserts prove that the off
		// state was actually written.
		Assert.Equal(0f, PlayerPrefs.GetFloat("FxVolume", 1f));
		Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume", 0.6f));
		Assert.Equal(0f, AudioManager.instance.bgm.volume);
		Assert.Contains("[sound_off]", game.Do("look"));
		game.Do("press HomeView OnButtonMusic");
		// Turning music back on restores the volume of 0.6.
		Assert.Equal(0.6f, AudioManager.instance.bgm.volume);

		game.Do("press HomeView OnMenuButtonClick", "wait 1");
		// The first menu press folds the menu away, hiding the shop button. Pressing the hidden
		// shop button leaves the view at Home.
		Assert.False(GameObject.Find("btnShop").GetComponent<MovableObject>().ShowingObject());
		game.Do("press HomeView OnShopButtonClick", "wait 1");
		Assert.Equal(ViewIndex.HomeView, ViewManager.instance.curView);
		// A second menu press unfolds the menu, and then the shop button opens ShopView.
		game.Do("press HomeView OnMenuButtonClick", "wait 1", "press HomeView OnShopButtonClick", "wait 1");
		Assert.Equal(ViewIndex.ShopView, ViewManager.instance.curView);
	}

	[Fact]
	public void ChosenLanguageIsSavedAndUsed()
	{
		Session game = new Session().Dismiss();
		string list = game.Do("press HomeView OnChangeLanguageButtonClick", "wait 1", "look");
		// Every one of the 11 LanguageType names must appear as a row in the language list.
		Assert.Equal(11, System.Enum.GetNames(typeof(LanguageType)).Count(l => list.Contains("lang_row_" + l)));
		game.Do("press lang_row_German OnClickMe", "wait 1");
		// The chosen language is stored as its enum value.
		Assert.Equal((int)LanguageType.German, PlayerPrefs.GetInt("LOCALIZATION_CONFIG_KEY"));
		// Switching back to English lets the locked-pack dialog be matched against English text.
		game.Do("press lang_row_English OnClickMe", "wait 1", "press ChangeLanguageView OnCloseButtonClick", "wait 1",
			"press HomeView OnPlayButtonClick", "wait 1", "press pack_SweetTooth OnClickMe", "wait 1");
		Assert.Contains("Collect more stars", game.Do("look"));
	}

	[Fact]
	public void PacksShowStarsAndOpenOrAskForMoreStars()
	{
		Session game = new Session().Dismiss();
		DataManager.instance.SaveStoryLevel(GameMechanic.Classic, 1, 3);
		string packs = game.Do("press HomeView OnPlayButtonClick", "wait 1", "look");
		Assert.Contains("txtAllStars: 3", packs);

		// Nothing in the code opens a pack's row; it is opened twice as a pack would, and only once
		// moves the packs below.
		LevelPackagesScrollView list = Object.FindObjectOfType<LevelPackagesScrollView>();
		// The last row's y position is recorded before the two expansions of 100 units each.
		RectTransform last = list.contentContainer.GetChild(list.contentContainer.childCount - 1).GetComponent<RectTransform>();
		float y = last.anchoredPosition.y;
		list.StartCoroutine(list.ExpandContentAtRowIndex(0, 100));
		game.Do("wait 1");
		list.StartCoroutine(list.ExpandContentAtRowIndex(0, 100));
		game.Do("wait 1");
		Assert.Equal(y - 100, last.anchoredPosition.y);

		string locked = game.Do("press pack_SweetTooth OnClickMe", "wait 1", "look");
		// The locked dialog shows the stars the player has against the stars needed, as "3/N".
		Assert.Contains("3/" + DataManager.instance.StarNumberToUnlockMechanic(GameMechanic.SweetTooth), locked);
		game.Do("press MoreStarsDialog OnUnlockButton", "wait 1");
		Assert.Equal(ViewIndex.ShopView, ViewManager.instance.curView);

		game.Do("press ShopView OnHomeButtonClick", "wait 1", "press pack_Classic OnClickMe", "wait 2");
		Assert.Equal("Play", Engine.ActiveScene);
		// Level 1 already has 3 stars, so opening Classic chooses level 2.
		Assert.Equal(2, DataManager.instance.curLevelChoose);
		Assert.Contains("Level: ", game.Do("look"));
	}

	[Fact]
	public void LevelMapOpensOnlyUnlockedLevelsAndTheFirstPlayTeachesFirst()
	{
		Session game = new Session().Dismiss();
		string map = game.Do("press HomeView OnPlayButtonClick", "wait 1", "look");
		// On the fresh map, level 1 is open at 0 stars and level 2 is locked.
		Assert.Contains("1 0*  2 locked", map);
		game.Do("press level2 OnClickMe", "wait 1");
		// Pressing a locked level loads nothing, so the scene stays Home.
		Assert.Equal("Home", Engine.ActiveScene);

		string tutorial = game.Do("press level1 OnClickMe", "wait 1", "look");
		// The first play of level 1 opens the basic tutorial. Its three Next presses then load the
		// Play scene.
		Assert.Contains("Dialog: BasicTutorial", tutorial);
		game.Do("press BasicTutorial OnClickNextBtn", "wait 1", "press BasicTutorial OnClickNextBtn", "wait 1", "press BasicTutorial OnClickNextBtn", "wait 2");
		Assert.Equal("Play", Engine.ActiveScene);
		Assert.Equal(1, DataManager.instance.curLevelChoose);

		// The first-play flag is set to False before going back to the map.
		PlayerPrefs.SetString("FIRST_TIME_PLAY_GAME", "False");
		game.Do("press InGameMenuManager OnBackButtonClick", "wait 2", "press LevelScrollView OnNextPageButtonClick", "wait 1");
		Assert.Contains("page4:", game.Do("look"));
	}

	[Fact]
	public void MapsLaterPagesOpenTheirLevels()
	{
		Session game = new Session().Dismiss();
		PlayerPrefs.SetString("FIRST_TIME_PLAY_GAME", "False");
		// Three stars on all of levels 1 to 60 open level 61.
		for (int l = 1; l <= 60; l++)
		{
			DataManager.instance.SaveStoryLevel(GameMechanic.Classic, l, 3);
		}
		string map = game.Do("press HomeView OnPlayButtonClick", "wait 1", "press LevelScrollView OnNextPageButtonClick", "wait 1", "look");
		Assert.Contains("page4: 61 0*  62 locked", map);
		// Opening a level on a later page must print no script error.
		Assert.DoesNotContain("script error", game.Do("press level61 OnClickMe", "wait 3"));
		Assert.Equal("Play", Engine.ActiveScene);
		// The gameplay level count is 61, and ViewManager holds a single View once Play is loaded.
		Assert.Equal(61, DataManager.instance.gameplayLevelCount);
		Assert.Single(ViewManager.instance.GetComponentsInChildren<View>());

		// A map set to open on its second page, whose second page holds thirty levels from 31.
		Session second = new Session().Dismiss();
		View packs = ViewManager.instance.views[(int)ViewIndex.LevelPackageView];
		packs.GetComponentInChildren<LevelScrollView>(true).startingScreen = 2;
		LevelPage page2 = packs.GetComponentsInChildren<LevelPage>(true)[1];
		page2.startLevel = 31;
		page2.levelNum = 30;
		second.Do("press HomeView OnPlayButtonClick", "wait 1");
		System.Func<string, Vector2> at = level => GameObject.Find(level).GetComponent<RectTransform>().anchoredPosition;
		// Level 35 shares level 31's x, and level 34 shares its y. This checks how the page lays
		// out levels from 31 on.
		Assert.Equal(at("level31").x, at("level35").x);
		Assert.Equal(at("level31").y, at("level34").y);
		Assert.Contains("page5:", second.Do("press LevelScrollView OnNextPageButtonClick", "wait 1", "look"));
	}

	[Fact]
	public void TheTutorialViewPagesFromItsStartingScreenAndAShortDragSnapsBack()
	{
		Session game = new Session().Dismiss();
		// Nothing in the code switches to TutorialView; it opens as a scene would, here on its second
		// of three pages and with swiping on.
		TutorialScrollView set = ViewManager.instance.views[(int)ViewIndex.TutorialView].GetComponentInChildren<TutorialScrollView>(true);
		set.startingScreen = 2;
		set.allowSwipe = true;
		ViewManager.SwitchView(ViewIndex.TutorialView);
		game.Do("wait 1", "press TutorialScrollView OnNextPageButtonClick", "wait 1");
		TutorialScrollView scroll = Object.FindObjectOfType<TutorialScrollView>();
		// The third page is the last, so Play shows and Next hides.
		Assert.True(scroll.btnPlay.activeSelf);
		Assert.False(scroll.btnNext.activeSelf);

		Vector3 page = scroll.contentContainer.localPosition;
		// A drag of only 50 units, ended and then given a second, must snap back to the page it
		// started from.
		scroll.OnBeginDrag(null);
		scroll.contentContainer.localPosition = page + new Vector3(-50, 0, 0);
		scroll.OnEndDrag(null);
		game.Do("wait 1");
		Assert.Equal(page, scroll.contentContainer.localPosition);
	}

	[Fact]
	public void DialogsBlockTheScreenAndTheLoadingTimeoutSpeaks()
	{
		Session game = new Session();
		// While the first-start dialogs are open, the play press is ignored and the view stays
		// Home.
		game.Do("press HomeView OnPlayButtonClick", "wait 1");
		Assert.Equal(ViewIndex.HomeView, ViewManager.instance.curView);
		game.Dismiss();

		GUIManager.instance.ShowLoadingIndicator();
		Assert.Contains("Loading indicator: Loading...", game.Do("look"));
		// After 61 seconds, the indicator is gone and the localized time-out message is shown. Its
		// OK button closes the last dialog.
		game.Do("wait 61");
		string look = game.Do("look");
		Assert.DoesNotContain("Loading indicator", look);
		Assert.Contains(LocalizationManager.StringForKey("Connect to server time out."), look);
		game.Do("press BaseOK OnButtonOK");
		Assert.False(DialogManager.instance.isHaveDialog());
	}

	[Fact]
	public void LevelEditorPaintsGeneratesAndSavesWithoutLosingLevels()
	{
		// The Config files are copied to a temporary assets folder, so the editor's save writes
		// there and not to the files the game ships with.
		string assets = Path.Combine(Path.GetTempPath(), "candy-assets-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(assets, "Config"));
		foreach (string file in Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "Config")))
		{
			File.Copy(file, Path.Combine(assets, "Config", Path.GetFileName(file)));
		}
		string shipped = Application.streamingAssetsPath;
		Application.streamingAssetsPath = assets;
		try
		{
			Session game = new Session(view: "ConfigView").Dismiss();
			game.Do("press boardSizeInput Type 3", "press ConfigView OnButtonCreateBoard", "wait 1");
			Assert.Equal(9, Object.FindObjectsOfType<ConfigTile>().Length);
			string[] regions = { "0:0 1:0 2:0", "0:1 0:2 1:1", "1:2 2:1 2:2" };
			for (int k = 0; k < 3; k++)
			{
				game.Do("tap " + (UniqueType)(k + 1));
				game.Do(regions[k].Split(' ').Select(cell => "tap " + cell).ToArray());
			}
			// The board is generated and saved as level 201.
			game.Do("press ConfigView OnButtonGenerate", "wait 1", "press levelInput Type 201", "press ConfigView OnButtonSave", "wait 1");
			Singleton<ConfigManager>.instance.Reload();
			Assert.Equal(201, ConfigManager.configMap.count);
			Assert.Equal(9, ConfigManager.configMap.GetConfigBoardRecordByID(201).configStringResult.Split('|').Length);
			Assert.Equal(ConfigManager.configMap.GetConfigBoardRecordByID(7).configStringResult, File.ReadAllLines(Path.Combine(shipped, "Config", "ConfigBoard.txt"))[7].Split('\t')[6]);
		}
		finally
		{
			Application.streamingAssetsPath = null;
		}
	}

	[Fact]
	public void TestSceneGeneratesABoard()
	{
		Session game = new Session(scene: "TestGenerateSudoku");
		Assert.Contains("Generated board", game.Do("look"));
		TestGenerateSudoku test = Object.FindObjectOfType<TestGenerateSudoku>();
		// The 6 by 6 result must be solved. Each cell's region is the index plus 1 of the unique
		// rule that holds it, or 0 if none does.
		BoardTests.AssertSolved(6, (x, y) => test.sudoku.result[x][y], (x, y) => new[] { test.uniqueRule1, test.uniqueRule2, test.uniqueRule3, test.uniqueRule4, test.uniqueRule5, test.uniqueRule6 }
			.Select((r, i) => r.Contains(new Location { x = x, y = y }) ? i + 1 : 0).Max());
		game.Do("press TestGenerateSudoku AddItemTest");
		// AddItemTest fills the board's first child with 36 items, one for each cell of the 6 by 6
		// board.
		Assert.Equal(36, test.transform.GetChild(0).childCount);
	}

	[Fact]
	public void ViewsThatNothingSwitchesToOpenThroughTheViewOption()
	{
		Session pause = new Session(view: "PauseView").Dismiss();
		// PauseView stops time. Resuming sets the state back to Playing and the time scale back to
		// 1.
		Assert.Equal(0f, Time.timeScale);
		pause.Do("press PauseView OnButtonResume", "wait 1");
		Assert.Equal(GameState.Playing, GameManager.instance.gameState);
		Assert.Equal(1f, Time.timeScale);

		Session tutorial = new Session(view: "TutorialView").Dismiss();
		tutorial.Do("press TutorialView OnCloseButtonClick", "wait 1");
		// Closing the tutorial returns to Home. The congrats view's tournament button opens the
		// ranking view.
		Assert.Equal(ViewIndex.HomeView, ViewManager.instance.curView);

		Session congrats = new Session(view: "LevelUpCongratsView").Dismiss();
		congrats.Do("press LevelUpCongratsView OnTournamentButtonClick", "wait 1");
		Assert.Equal(ViewIndex.RankingView, ViewManager.instance.curView);

		Session over = new Session(view: "GameOver").Dismiss();
		// Two seconds after GameOver opens, the screen offers Continue.
		Assert.Contains("Continue", over.Do("wait 2", "look"));
	}
}

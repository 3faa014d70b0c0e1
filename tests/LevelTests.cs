/*
 * Plays levels end to end through Session commands: "press <object> <method>", "tap <name>", "wait
 * <seconds>" and "look", whose printed state the tests search with Assert.Contains. Start puts a
 * level on screen, Open, Lone and Wrong pick cells and candies from TileManager's results, Place
 * taps a candy and then a cell, and PlayToEnd keeps placing right candies until GameOver. Progress
 * is planted with DataManager's save methods before a pack or level button is pressed. A few tests
 * skip the session and build components with World to call TileManager, Portal or
 * WatchReplayButton directly.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>Playing a level, driven as Player drives it: the packs' buttons, taps on the candy bar and
/// the board, the views' and dialogs' buttons. The right candy is read from the board's solution.</summary>
public class LevelTests
{
	/// <summary>That pack's next level, started from the packs; the levels before it are won through
	/// DataManager, and the pack is unlocked as a grant would.</summary>
	internal static Session Start(GameMechanic pack, int level, System.Action before = null)
	{
		// The optional before action runs right after Dismiss and before Play is pressed, so
		// preset PlayerPrefs or edited config records are already in place when the screens load.
		Session game = new Session().Dismiss();
		before?.Invoke();
		game.Do("press HomeView OnPlayButtonClick", "wait 1");
		// The unlock and the three-star saves happen after the pack screen is reached but before
		// the pack is pressed. For example, level 6 saves levels 1 to 5.
		DataManager.instance.SaveUnlockStatusOfMechanic(pack, true);
		for (int l = 1; l < level; l++)
		{
			DataManager.instance.SaveStoryLevel(pack, l, 3);
		}
		game.Do("press pack_" + pack + " OnClickMe", "wait 3");
		return game;
	}

	static string Place(Session game, ResultTile cell, CiviType candy)
	{
		// Always two taps in order: the candy bar item "<candy>Item", then the cell by its quoted
		// name. The returned printout lets callers look for dialogs and star counts.
		return game.Do("tap " + candy + "Item", "tap \"" + cell.name + "\"");
	}

	static ResultTile[] Open()
	{
		// A cell counts as open only if it is neither filled nor locked and its BoxCollider2D is
		// enabled, so an empty cell with a disabled collider is left out.
		return TileManager.instance.resulltData.Where(r => !r.isFillOrLock && r.GetComponent<BoxCollider2D>().enabled).ToArray();
	}

	/// <summary>Whether two cells share a column, a row, a region.</summary>
	static readonly System.Func<ResultTile, ResultTile, bool>[] Groups = { (a, b) => a.location.x == b.location.x, (a, b) => a.location.y == b.location.y, (a, b) => a.uniqueID == b.uniqueID };

	/// <summary>A candy that is wrong on that cell.</summary>
	static CiviType Wrong(ResultTile cell)
	{
		// Any candy other than the cell's answer is wrong, so one of two fixed candies is enough:
		// Japan, or Persian when the answer is Japan.
		return cell.civiTypeResult == CiviType.Japan ? CiviType.Persian : CiviType.Japan;
	}

	/// <summary>Plays the right candies, the helpers' cells first, until the level ends; gives all
	/// that look printed meanwhile.</summary>
	static string PlayToEnd(Session game)
	{
		StringBuilder seen = new StringBuilder();
		MagicBubble tapped = null;
		// Runs at most 200 passes and stops once the game state is GameOver. Each pass places one
		// candy or taps one bubble, then waits half a second and appends a look.
		for (int i = 0; i < 200 && GameManager.instance.gameState != GameState.GameOver; i++)
		{
			// OrderBy on a bool puts false first, so cells whose tileReference is set come before
			// those without one.
			ResultTile cell = Open().OrderBy(r => r.tileReference == null).FirstOrDefault();
			// A bubble is taps only when no open cell is left. The last bubble tapped is skipped,
			// so the same one is not tapped again while it is still present.
			MagicBubble bubble = Object.FindObjectsOfType<MagicBubble>().FirstOrDefault(b => b.rightValue && b != tapped);
			if (cell != null)
			{
				Place(game, cell, cell.civiTypeResult);
			}
			else if (bubble != null)
			{
				game.Do("tap MagicBubble@" + bubble.location.x + "," + bubble.location.y);
				tapped = bubble;
			}
			seen.Append(game.Do("wait 0.5", "look"));
		}
		// Ten more half-second looks after the loop, so the text also holds what appears after the
		// game ends, such as VictoryView.
		for (int i = 0; i < 10; i++)
		{
			seen.Append(game.Do("wait 0.5", "look"));
		}
		return seen.ToString();
	}

	[Fact]
	public void ALevelStartsWithItsBoardAndPreparesTheNextRule()
	{
		// Level 6 of Classic is a 4 x 4 board. Rows run to y=3 with no y=4, and the level's own
		// rule is stored as DataManager.DefaultRule.
		Session game = Start(GameMechanic.Classic, 6);
		string look = game.Do("look");
		Assert.Contains("Level: " + LocalizationManager.StringForKey("Stage") + " 6   mode Classic   score 0   stars 3   state Playing", look);
		Assert.Contains("Candy bar: JapanItem PersianItem MayanItem EgyptianItem   chosen: None", look);
		Assert.Contains("y=3", look);
		Assert.DoesNotContain("y=4", look);
		BoardTests.AssertSolved(4, (x, y) => (int)TileManager.instance.GetResultTileByLocation(x, y).civiTypeResult,
			(x, y) => TileManager.instance.GetResultTileByLocation(x, y).uniqueID);
		Assert.Equal(DataManager.instance.currentLevelHintNum, TileManager.instance.resulltData.Count(r => r.isFill));
		Assert.Equal(DataManager.instance.DefaultRule, PlayerPrefs.GetString("Classic_storyLevelRule6"));
		// The next level's rule is saved only later, so this waits in 2-second steps, at most 60
		// times, and then expects four regions in it.
		for (int i = 0; i < 60 && !PlayerPrefs.HasKey("Classic_storyLevelRule7"); i++)
		{
			game.Do("wait 2");
		}
		Assert.Equal(4, PlayerPrefs.GetString("Classic_storyLevelRule7").Split('|').Length);
	}

	[Fact]
	public void RightCandiesScoreAndReachTheExperienceBarAWrongOneCostsAStar()
	{
		// Experience is preset to 995, so the first 10-point placement reaches 1005: level 1, with
		// the level-up text.
		Session game = Start(GameMechanic.Classic, 6, () => PlayerPrefs.SetString(ExperienceManager.EXPERIENCE_KEY, "995"));
		// A lone cell completes no line or region, so the placement scores only its base 10 and no
		// combo.
		ResultTile lone = Lone();
		Place(game, lone, lone.civiTypeResult);
		Assert.Contains("score 10   stars 3", game.Do("wait 1", "look"));
		Assert.Equal("1005", PlayerPrefs.GetString(ExperienceManager.EXPERIENCE_KEY));
		Assert.Equal("1", ExperienceManager.instance.levelText.text);
		Assert.Equal("Level Up!", ExperienceManager.instance.levelUpText.text);
		// The bar now spans level 1 to level 2: 1100 more experience.
		lone = Lone();
		Place(game, lone, lone.civiTypeResult);
		game.Do("wait 1");
		// 10 more points should move the bar from startBarScale by 10/1100 of the remaining
		// height. For example, with a start of 0.2 that is 0.2 + 10 × 0.8 / 1100. The check is
		// compared to 5 decimal places.
		Assert.Equal(ExperienceManager.instance.startBarScale + 10 * (1 - ExperienceManager.instance.startBarScale) / 1100, ExperienceManager.instance.expBar.localScale.y, 5);

		ResultTile cell = Open().First();
		// A wrong candy shows TutorialOK with the rule text, drops to 2 stars and leaves the cell
		// empty. Pressing OK returns the game to Playing.
		string wrong = Place(game, cell, Wrong(cell)) + game.Do("look");
		Assert.Contains("Dialog: TutorialOK", wrong);
		Assert.Contains(LocalizationManager.StringForKey("No repeating candy on any column, row or close group."), wrong);
		Assert.Contains("stars 2", wrong);
		Assert.False(cell.isFill);
		// Lost stars are shown by starControl's children 3 to 5, and child 5 is the first to turn
		// on.
		Assert.True(GameManager.instance.starControl.GetChild(5).gameObject.activeSelf);
		game.Do("press TutorialOKDialog OnButtonOK", "wait 1");
		Assert.Equal(GameState.Playing, GameManager.instance.gameState);
	}

	/// <summary>A cell whose row, column and region each keep another empty cell: placing it completes nothing.</summary>
	static ResultTile Lone()
	{
		// Open() is evaluated again for each candidate. A cell qualifies when each of the three
		// Groups finds another open cell that shares it with the candidate. If no cell qualifies,
		// First throws.
		return Open().First(c => Groups.All(same => Open().Any(o => o != c && same(o, c))));
	}

	static void LoseAllStars(Session game)
	{
		// Three wrong placements, each dismissed with OK. After the nth, exactly n of
		// starControl's children 3, 4 and 5 must be active.
		for (int lost = 1; lost <= 3; lost++)
		{
			ResultTile cell = Open().First();
			Place(game, cell, Wrong(cell));
			Assert.Equal(lost, Enumerable.Range(3, 3).Count(i => GameManager.instance.starControl.GetChild(i).gameObject.activeSelf));
			game.Do("press TutorialOKDialog OnButtonOK", "wait 1");
		}
	}

	[Fact]
	public void LosingEndsInOutOfStarsWhereReplayStartsAfreshAndHomeLeadsToThePacks()
	{
		Session game = Start(GameMechanic.Classic, 2);
		LoseAllStars(game);
		string over = game.Do("wait 3", "look");
		Assert.Contains("View: OutOfStarView", over);
		Assert.Contains(LocalizationManager.StringForKey("You have lost all 3 stars"), over);
		Assert.Contains("state GameOver", over);

		// The old GameManager is kept to show that Replay builds a new one rather than resetting
		// the same instance.
		GameManager before = GameManager.instance;
		string again = game.Do("press OutOfStarView OnButtonReplay", "wait 3", "look");
		Assert.NotSame(before, GameManager.instance);
		Assert.Contains(LocalizationManager.StringForKey("Stage") + " 2   mode Classic   score 0   stars 3   state Playing", again);
		Assert.True(DataManager.instance.retryLevel);

		// A second loss after the replay ends at Home, and the level keeps 0 stars because it was
		// never won.
		LoseAllStars(game);
		Assert.Contains("View: LevelPackageView", game.Do("wait 2", "press OutOfStarView OnButtonHome", "wait 3", "look"));
		Assert.Equal("Home", Engine.ActiveScene);
		Assert.Equal(0, DataManager.instance.GetStarStoryLevel(GameMechanic.Classic, 2));
	}

	[Fact]
	public void WinningSavesTheResultUnlocksTheNextLevelAndNextPlaysIt()
	{
		Session game = Start(GameMechanic.Classic, 1);
		ResultTile cell = Open().First();
		// One mistake before playing on, so the win is expected with 2 stars, and the saved stars
		// and best score are checked against that.
		Place(game, cell, Wrong(cell));
		game.Do("press TutorialOKDialog OnButtonOK", "wait 1");
		string won = PlayToEnd(game);
		Assert.Contains("View: VictoryView", won);
		int score = DataManager.instance.score;
		Assert.Contains("VictoryView/Content/UnityNewUI/score: " + score, won);
		// views[1] is cast to VictoryView; exactly two of its star objects must be active.
		Assert.Equal(2, ((VictoryView)ViewManager.instance.views[1]).stars.Count(s => s.activeSelf));
		Assert.Equal(2, DataManager.instance.GetStarStoryLevel(GameMechanic.Classic, 1));
		Assert.Equal(score, DataManager.instance.GetStoryLevelBestScore(GameMechanic.Classic, 1));
		Assert.Equal(0, DataManager.instance.GetStarStoryLevel(GameMechanic.Classic, 2));
		Assert.Equal(2, DataManager.instance.PlayedLevelNumberOfMechanic(GameMechanic.Classic));

		Assert.Contains(LocalizationManager.StringForKey("Stage") + " 2   mode Classic   score 0   stars 3", game.Do("press VictoryView OnNextButtonClick", "wait 3", "look"));
		PlayToEnd(game);
		string packs = game.Do("press VictoryView OnHomeButtonClick", "wait 3", "look");
		Assert.Contains("View: LevelPackageView", packs);
		Assert.Contains("txtAllStars: 5", packs);
		Assert.Contains("pack_Classic/levelText: Played: 2", packs);
		// Level 1 won with 2 stars and level 2 with 3 give 5 stars in all; level 3 opens with 0
		// and level 4 stays locked.
		Assert.Contains("page1: 1 2*  2 3*  3 0*  4 locked", packs);
	}

	/// <summary>
	/// Each row gives the pack, the level, the tutorial dialog expected at the start (null for
	/// none) and an Effect text that play must print.
	/// </summary>
	[Theory]
	[InlineData(GameMechanic.Classic, 4, "IceCubeTutorialDialog", "text_frezze-candy-reveal")]
	[InlineData(GameMechanic.Classic, 10, "PortalTutorialDialog", "text_portal-cleared")]
	[InlineData(GameMechanic.Classic, 22, "MagicGlobeTutorialDialog", "text_magic-globe-cleared")]
	[InlineData(GameMechanic.Classic, 37, null, "text_portal-cleared")]
	[InlineData(GameMechanic.SweetTooth, 1, "SweetToothTutorialDialog", "text_pet-fed")]
	[InlineData(GameMechanic.MagicBubble, 1, "BubbleWizardTutorialDialog", "text_bubble-cleared")]
	[InlineData(GameMechanic.PirateWitch, 1, "PirateWitchTutorialDialog", "treasure-found")]
	[InlineData(GameMechanic.SlotWheel, 1, "SlotWheelTutorialDialog", "text_candy-found")]
	public void EachModesHelpersDoTheirPartAndTheLevelIsStillWon(GameMechanic pack, int level, string tutorial, string effect)
	{
		Session game = Start(pack, level);
		string start = game.Do("look");
		// The dialog must be present exactly when a tutorial is named.
		Assert.Equal(tutorial != null, start.Contains("Dialog: " + tutorial));
		// Next is pressed until no dialog is left, so tutorials with several steps are passed too.
		while (DialogManager.instance.isHaveDialog())
		{
			game.Do("press " + tutorial + " OnClickNextBtn", "wait 1");
		}
		Assert.Contains("  helper ", game.Do("look"));
		MagicGlobe globe = Object.FindObjectOfType<MagicGlobe>();
		// Tapping a magic globe before it is cleared must print the refusal message.
		if (globe != null)
		{
			Assert.Contains("Message: " + LocalizationManager.StringForKey("You need to clear the globe first."), game.Do("tap MagicGlobe@" + globe.location.x + "," + globe.location.y, "look"));
		}
		string played = PlayToEnd(game);
		Assert.Contains("Effect: " + effect, played);
		Assert.Contains("View: VictoryView", played);
		// Play makes no mistakes, so the level must be saved with all 3 stars.
		Assert.Equal(3, DataManager.instance.GetStarStoryLevel(pack, level));
	}

	[Fact]
	public void AWrongBubbleLosesEveryStar()
	{
		Session game = Start(GameMechanic.MagicBubble, 2);
		game.Do("wait 1");
		// A bubble whose rightValue is false is the decoy; a single tap on it must take all 3
		// stars and end in OutOfStarView.
		MagicBubble decoy = Object.FindObjectsOfType<MagicBubble>().First(b => !b.rightValue);
		string lost = game.Do("tap MagicBubble@" + decoy.location.x + "," + decoy.location.y, "wait 1", "look", "wait 3", "look");
		Assert.Contains("stars 0", lost);
		Assert.Contains("Effect: text_wrong-bubble", lost);
		Assert.Contains("View: OutOfStarView", lost);
	}

	[Fact]
	public void ASlotWheelLevelWithoutSweetToothCandiesStillHasItsWheel()
	{
		// The before action sets mechanic record 2's sweetTooth to "0" ahead of opening the pack;
		// a SlotWheel must still exist after a second.
		Start(GameMechanic.SlotWheel, 2, () => ConfigManager.configMechanic.GetConfigMechanicByID(2).sweetTooth = "0").Do("wait 1");
		Assert.NotNull(Object.FindObjectOfType<SlotWheel>());
	}

	[Fact]
	public void ABubbleCountOfOneMakesNoDecoy()
	{
		// With magicBubble set to 1, exactly one bubble may exist, and it must be the right one.
		Start(GameMechanic.MagicBubble, 2, () => ConfigManager.configMechanic.GetConfigMechanicByID(2).magicBubble = 1).Do("wait 1");
		Assert.True(Object.FindObjectsOfType<MagicBubble>().Single().rightValue);
	}

	[Fact]
	public void TutorialsTeachBeforePlayAndARewatchFromTheMenuStartsAtTheFirstStep()
	{
		Session game = new Session().Dismiss();
		game.Do("press HomeView OnPlayButtonClick", "wait 1");
		// Levels 1 to 3 are won through DataManager, and level 4 is pressed directly on the page
		// instead of going through Start.
		for (int l = 1; l < 4; l++)
		{
			DataManager.instance.SaveStoryLevel(GameMechanic.Classic, l, 3);
		}
		Assert.Contains("Dialog: BasicTutorial", game.Do("press level4 OnClickMe", "wait 1", "look"));
		// Three Next presses pass BasicTutorial's steps. The level then opens with
		// IceCubeTutorialDialog and the in-level menu hidden until that dialog's Next.
		string ice = game.Do("press BasicTutorial OnClickNextBtn", "press BasicTutorial OnClickNextBtn", "press BasicTutorial OnClickNextBtn", "wait 3", "look");
		Assert.Contains("Level: " + LocalizationManager.StringForKey("Stage") + " 4", ice);
		Assert.Contains("Dialog: IceCubeTutorialDialog", ice);
		Assert.False(GameManager.instance.menuControl.gameObject.activeSelf);
		game.Do("press IceCubeTutorialDialog OnClickNextBtn", "wait 1");
		Assert.True(GameManager.instance.menuControl.gameObject.activeSelf);
		Assert.Equal(GameState.Playing, GameManager.instance.gameState);

		// The menu's tutorial button reopens BasicTutorial at its first message. The menu stays
		// hidden until all three steps are passed.
		string again = game.Do("press InGameMenuManager OnTutorialButtonClick", "wait 1", "look");
		Assert.Contains("BasicTutorial/NewUIBasicTutorialDialog/message: " + LocalizationManager.StringForKey("Unique candies each row. No repeating candy on any row."), again);
		Assert.False(GameManager.instance.menuControl.gameObject.activeSelf);
		game.Do("press BasicTutorial OnClickNextBtn", "press BasicTutorial OnClickNextBtn", "press BasicTutorial OnClickNextBtn", "wait 1");
		Assert.False(DialogManager.instance.isHaveDialog());
		Assert.True(GameManager.instance.menuControl.gameObject.activeSelf);

		// A follow-up that a caller hands a tutorial runs once Next closes it.
		int followed = 0;
		DialogManager.Show(DialogIndex.PortalTutorialDialog, new BasicOKDialogParam("", () => followed++));
		game.Do("press PortalTutorialDialog OnClickNextBtn", "wait 1");
		DialogManager.Show(DialogIndex.BasicTutorial, new BasicOKDialogParam("", () => followed++));
		game.Do("press BasicTutorial OnClickNextBtn", "press BasicTutorial OnClickNextBtn", "press BasicTutorial OnClickNextBtn", "wait 1");
		// One follow-up comes from the one-step portal tutorial and one from the three-step basic
		// tutorial.
		Assert.Equal(2, followed);
	}

	[Fact]
	public void TheTutorialViewsHintStaysUntilTheFirstRightCandy()
	{
		Session game = Start(GameMechanic.Classic, 2);
		// Nothing in the code switches to TutorialView; it is shown over the level as a scene would.
		ViewManager.SwitchView(ViewIndex.TutorialView);
		// Play on TutorialView must show the first basic tutorial speech and the hint, and clear
		// FirstTimePlayGame.
		string hint = game.Do("wait 1", "press TutorialView OnPlayButtonClick", "wait 1", "look");
		Assert.Contains("Message: " + LocalizationManager.StringForKey(TutorialConst.BASIC_TUTORIAL_SPEECH_1), hint);
		Assert.True(TutorialManager.instance.tutorialHint.activeSelf);
		Assert.False(DataManager.instance.FirstTimePlayGame);
		ResultTile cell = Open().First();
		Place(game, cell, Wrong(cell));
		game.Do("press TutorialOKDialog OnButtonOK", "wait 1");
		// A wrong candy leaves tutorial mode on; only the right candy on the same cell ends it and
		// hides the hint.
		Assert.True(TutorialManager.instance.IsTutorialMode);
		Place(game, cell, cell.civiTypeResult);
		Assert.False(TutorialManager.instance.IsTutorialMode);
		Assert.False(TutorialManager.instance.tutorialHint.activeSelf);
	}

	[Fact]
	public void TheInLevelMenuTogglesTheSoundOffersTheTournamentAndLeadsBackToThePacks()
	{
		Session game = Start(GameMechanic.Classic, 1);
		game.Do("press InGameMenuManager OnButtonSound");
		// FxVolume still reads its default 1, so the press before the buttons were shown changed
		// nothing.
		Assert.Equal(1f, PlayerPrefs.GetFloat("FxVolume", 1f));
		// The buttons take a press once they have slid out of their container.
		game.Do("press SoundButton ShowObject", "press MusicButton ShowObject", "wait 1", "press InGameMenuManager OnButtonSound", "press InGameMenuManager OnButtonMusic");
		Assert.Equal(0f, PlayerPrefs.GetFloat("FxVolume", 1f));
		Assert.Equal(0f, AudioManager.instance.bgmIngame.volume);
		Assert.Equal("music_off", GameObject.Find("MusicButton").GetComponent<UnityEngine.UI.Button>().image.sprite.name);

		// Entering the tournament without a Facebook login brings up the login dialog. After
		// closing it, Back leads to the Home scene's pack view.
		string login = game.Do("press InGameMenuManager OnTournamentButtonClick", "wait 1", "look");
		Assert.Contains("Dialog: LoginFacebookDialog", login);
		Assert.Contains(LocalizationManager.StringForKey("Login Facebook to enter Tournament"), login);
		game.Do("press LoginFacebookDialog OnCloseClick", "wait 1");

		Assert.Contains("View: LevelPackageView", game.Do("press InGameMenuManager OnBackButtonClick", "wait 3", "look"));
		Assert.Equal("Home", Engine.ActiveScene);
	}

	[Fact]
	public void Level79AsksForARatingAndLevel7InvitesALoggedInPlayersFriends()
	{
		Session game = Start(GameMechanic.Classic, 79);
		string rate = game.Do("look");
		Assert.Contains("Dialog: RateUsDialog", rate);
		Assert.Contains(LocalizationManager.StringForKey("Rate us on Appstore?"), rate);
		System.IO.StringWriter urls = new System.IO.StringWriter();
		// Opened URLs go to the StringWriter through Application.UrlSink, so the OK button's App
		// Store link can be checked.
		Application.UrlSink = urls;
		game.Do("press RateUsDialog OnOKClick");
		Assert.Contains("OpenURL: https://itunes.apple.com/", urls.ToString());

		// A GameServer is started here and given to a new Session by its Address so the Facebook
		// button can log in. Stop sits in finally, so the server ends even when an assertion
		// fails.
		GameServers.GameServer server = new GameServers.GameServer();
		server.Start(0);
		try
		{
			game = new Session(server: server.Address).Dismiss();
			game.Do("press HomeView OnFacebookButtonClick", "wait 3");
			Assert.True(UserManager.instance.UserLoggedin);
			game.Dismiss().Do("press HomeView OnPlayButtonClick", "wait 1");
			for (int l = 1; l < 7; l++)
			{
				DataManager.instance.SaveStoryLevel(GameMechanic.Classic, l, 3);
			}
			// With levels 1 to 6 won, opening the pack for a logged-in player shows
			// InviteFriendView filled with a friend from the server.
			string invite = game.Do("press pack_Classic OnClickMe", "wait 3", "look");
			Assert.Contains("View: InviteFriendView", invite);
			Assert.Contains("if_name: Alex Demo", invite);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void ATapPlacesOnlyAChosenCandyOnAnOpenCell()
	{
		Session game = Start(GameMechanic.Classic, 2);
		ResultTile cell = Open().First();
		ResultTile filled = TileManager.instance.resulltData.First(r => r.isFill);
		// A tap on a cell with no candy chosen, then a wrong candy on an already filled cell, must
		// change nothing: the cell stays empty, no candy stays chosen, no move is counted, and
		// score and stars are unchanged.
		game.Do("tap \"" + cell.name + "\"");
		Place(game, filled, filled.civiTypeResult == CiviType.Japan ? CiviType.Persian : CiviType.Japan);
		Assert.False(cell.isFill);
		Assert.Equal(CiviType.None, TileManager.instance.curCiviTypeChoose);
		Assert.Equal(0, DataManager.instance.mechanicMove);
		Assert.Contains("score 0   stars 3", game.Do("look"));

		// A right candy fills the cell with that food type, takes one entry off listFoodNotCorrect
		// and counts one move.
		int waiting = TileManager.instance.listFoodNotCorrect.Count;
		Place(game, cell, cell.civiTypeResult);
		Assert.True(cell.isFill);
		Assert.Equal(cell.civiTypeResult, cell.civiComplete.foodType);
		Assert.Equal(waiting - 1, TileManager.instance.listFoodNotCorrect.Count);
		Assert.Equal(1, DataManager.instance.mechanicMove);
	}

	/// <summary>Group 0, 1, 2: a column, row or region filled up to the cell; 3: the whole board.</summary>
	[Theory]
	[InlineData(0, 1)]
	[InlineData(1, 1)]
	[InlineData(2, 1)]
	[InlineData(3, 3)]
	public void TheCellJustFilledScoresAComboForEachGroupItCompletes(int group, int combos)
	{
		Session game = Start(GameMechanic.Classic, 6);
		// For group 3 every open cell counts as sharing, so the test fills the whole board.
		System.Func<ResultTile, ResultTile, bool> same = group < 3 ? Groups[group] : (a, b) => true;
		// For one group, the last cell needs, for each other group, an open cell that shares that
		// group but not the tested one. Those cells stay open, so only the tested group completes.
		// For example, for group 0 it needs an open cell in its row outside its column, and one in
		// its region outside its column.
		ResultTile last = Open().First(c => group == 3 || Groups.Where((g, i) => i != group).All(g => Open().Any(o => g(o, c) && !same(o, c))));
		foreach (ResultTile other in Open().Where(o => o != last && same(o, last)))
		{
			// ShowResult is called directly instead of tapping. The other cells go first so that
			// the last one is the cell that completes the group.
			other.ShowResult();
		}
		last.ShowResult();
		Assert.Equal(combos, TileManager.instance.CheckForCompleteRule(last.location));
		game.Do("wait 3");
		// Each combo is worth 200 on this 4 x 4 board, which matches the (size - 2) × 100 combo
		// base asserted below.
		Assert.Equal(combos * 200, DataManager.instance.score);
	}

	[Fact]
	public void ScoresFollowTheBoardSizeAndTheMovesTaken()
	{
		World.Fresh();
		DataManager data = World.Add<DataManager>();
		TileManager tiles = World.Add<TileManager>();
		// One row per size from 3 to 6, giving the score for moves taken 0, 1, 2 and so on. For
		// example, size 5 gives 400 for move 0 and 1200 for move 1.
		int[][] helperScores = { new[] { 300, 300, 200, 100, 100 }, new[] { 600, 600, 500, 400, 300 }, new[] { 400, 1200, 1000, 800, 600, 400 }, new[] { 800, 2400, 2000, 1600, 1200, 800 } };
		for (int size = 3; size <= 6; size++)
		{
			data.curLevelRecord = new ConfigMapRecord { size = size + "," + size };
			int[] expected = helperScores[size - 3];
			Assert.Equal(expected, Enumerable.Range(0, expected.Length).Select(move => tiles.CheckScoreForMechanic(move).score));
			Assert.Equal(CandyTextEffect.Genius, tiles.CheckScoreForMechanic(1).textEffect);
			Assert.False(tiles.CheckScoreForMechanic(expected.Length - 1).isEarlyGuess);
			// ComboScoreBaseOnLevel is private and is called by reflection with 1 and 1. It grows
			// by 100 per size step, from 100 at size 3 to 400 at size 6.
			Assert.Equal((size - 2) * 100, typeof(TileManager).GetMethod("ComboScoreBaseOnLevel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(tiles, new object[] { 1, 1 }));
		}
	}

	[Fact]
	public void APortalCanTakeTheLastCandyType()
	{
		World.Fresh();
		World.Add<DataManager>().curLevelRecord = new ConfigMapRecord { size = "4,4" };
		// Five open cells: one of each candy plus a second Egyptian. Only Egyptian has two cells,
		// so the pair must be those two, even though Egyptian is the last type.
		System.Collections.Generic.List<ResultTile> open = new[] { CiviType.Japan, CiviType.Persian, CiviType.Mayan, CiviType.Egyptian, CiviType.Egyptian }
			.Select(type => { ResultTile cell = World.Add<ResultTile>(); cell.civiTypeResult = type; return cell; }).ToList();
		System.Collections.Generic.List<ResultTile> pair = World.Add<Portal>().ChooseResultTilePortal(open);
		Assert.Equal(2, pair.Count);
		Assert.All(pair, cell => Assert.Equal(CiviType.Egyptian, cell.civiTypeResult));
	}

	[Fact]
	public void TheReplayButtonFollowsItsInteractableFlag()
	{
		World.Fresh();
		// The Button is added first and WatchReplayButton on the same object. After 0.1 seconds of
		// running, the Button must be interactable as the flag says.
		WatchReplayButton replay = World.Add<UnityEngine.UI.Button>().gameObject.AddComponent<WatchReplayButton>();
		replay.interactable = true;
		Engine.Run(0.1f);
		Assert.True(replay.GetComponent<UnityEngine.UI.Button>().interactable);
	}
}

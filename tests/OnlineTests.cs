/*
 * Runs the game against an in-process GameServer to check Facebook login and logout, syncing
 * progress both ways, analytics ids, config and ad-settings downloads, the ranking and victory
 * boards, friend invites, sharing, and play after the server stops. xUnit builds a new instance
 * for each test. The constructor starts a fresh server, hooks its Log to record each called
 * method's name in calls, and writes this instance's own sign-in settings. Start saves PlayerPrefs
 * before each new Session, so a later start that names an earlier prefs folder sees values the
 * test set directly. Calls counts how often the game asked for a method, and Dispose stops the
 * server unless the test already did.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServers;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The online jobs: the game as Player runs it against the server stand-in (in-process, on a free
/// loopback port) and the sign-in stand-in (a settings file of each test's own).
/// </summary>
public class OnlineTests : IDisposable
{
	/// <summary>
	/// Fifteen digits long. Player takes its last three characters (Substring(12)) as the server
	/// Id, here "001".
	/// </summary>
	private const string Me = "100000000000001";
	/// <summary>
	/// Every settings file Settings writes lists both ids as friends. Each friend's last name is
	/// Substring(14), the final digit, for example "2".
	/// </summary>
	private static readonly string[] Friends = { "100000000000002", "100000000000003" };
	private readonly GameServer server = new GameServer();
	/// <summary>The methods the server was asked, in order.</summary>
	private readonly List<string> calls = new List<string>();
	/// <summary>
	/// A new file name for each instance, so one test's rewrites of the settings cannot reach
	/// another test.
	/// </summary>
	private readonly string facebook = Path.Combine(Path.GetTempPath(), "candy-fb-" + Guid.NewGuid().ToString("N") + ".json");
	/// <summary>
	/// Set by the test that stops the server itself, so Dispose does not stop it a second time.
	/// </summary>
	private bool stopped;

	public OnlineTests()
	{
		server.Log = line =>
		{
			lock (calls)
			{
				// The second space-separated word of each log line is a path, and its last '/'
				// segment is the method name. For example, "X /a/CheckIdMethod" adds
				// "CheckIdMethod". The lock matters because the server may log while a test
				// counts.
				calls.Add(line.Split(' ')[1].Split('/').Last());
			}
		};
		server.Start(0);
		// Each test starts as this account with five invitable friends, and a test that needs
		// other data calls Settings again.
		Settings(Me, "Robin", "Tester", 5);
	}

	public void Dispose()
	{
		if (!stopped)
		{
			server.Stop();
		}
		// The tables are static: the shipped ones come back for the tests that follow.
		PlayerPrefs.Folder = null;
		Singleton<ConfigManager>.instance.Init();
	}

	/// <summary>The test account: its profile, two friends and that many invitable friends
	/// ("NameN Even" or "NameN Odd").</summary>
	private void Settings(string id, string first, string last, int invitable)
	{
		// Every person gets an id, first and last names, and a picture link built from the id.
		// Only the profile also gets email and location.
		Func<string, string, string, JObject> person = (i, f, l) => new JObject { { "id", i }, { "first_name", f }, { "last_name", l }, { "picture", "https://img.example.com/" + i + ".png" } };
		JObject profile = person(id, first, last);
		profile["email"] = first + "@example.com";
		profile["location"] = "Sampleton";
		// Invitable entries run from invite-1 to invite-N, named NameN with Even or Odd by parity.
		// For example, 60 gives invite-60 as "Name60 Even", which the invite test finds after
		// searching.
		File.WriteAllText(facebook, new JObject
		{
			{ "profile", profile },
			{ "friends", new JArray(Friends.Select(f => person(f, "Friend", f.Substring(14)))) },
			{ "invitable_friends", new JArray(Enumerable.Range(1, invitable).Select(i => person("invite-" + i, "Name" + i, i % 2 == 0 ? "Even" : "Odd"))) },
		}.ToString());
	}

	/// <summary>A start as Player's (a later start when prefs names an earlier session's folder).</summary>
	private Session Start(string view = null, string prefs = null, string config = null, bool online = true)
	{
		// Flushes prefs the test set directly, such as LOGIN_USER_ID_KEY, before the new session
		// reads them. With online false, the session gets a null server address.
		PlayerPrefs.Save();
		return new Session(view: view, server: online ? server.Address : null, facebook: facebook, prefsFolder: prefs, config: config);
	}

	/// <summary>The prefs of a player who logged in from home's first dialog.</summary>
	private string LoggedIn()
	{
		Session s = Start();
		// OK on the first dialog logs in, and the short wait lets the login take effect before the
		// prefs folder is handed on.
		s.Do("press LoginFacebookDialog OnOKClick", "wait 0.2");
		return s.prefs;
	}

	/// <summary>A player who logged in from home's first dialog, with Classic levels 1 to 6 won: the
	/// Play button then opens level 7, where the invite view shows.</summary>
	private Session LoggedInWithLevels1To6Won()
	{
		Session s = Start();
		s.Do("press LoginFacebookDialog OnOKClick", "wait 0.2");
		for (int level = 1; level <= 6; level++)
		{
			// The wins are written directly through DataManager, without playing the levels.
			DataManager.instance.SaveStoryLevel(GameMechanic.Classic, level, 3);
		}
		return s;
	}

	private int Calls(string method)
	{
		lock (calls)
		{
			return calls.Count(c => c == method);
		}
	}

	private static GameServers.Player Player(string fbId, string first, string last, long exp = 0)
	{
		// The server Id is the last three digits of the Facebook id: "200000000000004" gives
		// "004". Experience is stored as text.
		return new GameServers.Player { Id = fbId.Substring(12), pfId = fbId, platformType = "fb", fbID = fbId, firstName = first, lastName = last, expScore = exp.ToString() };
	}

	private static string Text(string key)
	{
		// Tests compare against the localized text, so they hold in whatever language the game
		// loaded.
		return LocalizationManager.StringForKey(key);
	}

	[Fact]
	public void FirstLoginSavesTheAccountAndSendsLocalProgressAndPurchasesUp()
	{
		Session s = Start();
		// RemoveAds is set before logging in, so the first login must carry the purchase up: the
		// server player gets removeAds "True" and exactly one item.
		DataManager.instance.RemoveAds = true;
		string look = s.Do("press LoginFacebookDialog OnOKClick", "wait 0.2", "look");
		Assert.Contains("[btn_logout_fb_1]", look);
		// The login key joins the id, first name and last name with '|', followed by further
		// fields.
		Assert.StartsWith(Me + "|Robin|Tester|", PlayerPrefs.GetString("LOGIN_USER_ID_KEY"));
		Assert.Equal(string.Join(",", Friends), UserManager.instance.FriendIds);
		GameServers.Player me = server.Data.PlayerByFacebookId(Me);
		// The analytics id is the server player's Id.
		Assert.Equal(me.Id, KPIManager.instance.kpiID);
		Assert.Equal("Robin", me.firstName);
		Assert.Equal("True", me.removeAds);
		Assert.Equal("1", me.items.Single()["item_id"]);
		Assert.NotNull(me.Result((int)GameMechanic.Classic, 1));
	}

	[Fact]
	public void ALoginAfterACancelledOneAndATripAwayFromHomeSavesTheAccountAndSendsTheProgressUp()
	{
		JObject cancelled = JObject.Parse(File.ReadAllText(facebook));
		// With login_cancelled set, the first login attempt fails and shows BaseOK. The trip to
		// the pack list and back happens before any login succeeds.
		cancelled["login_cancelled"] = true;
		File.WriteAllText(facebook, cancelled.ToString());
		Session s = Start();
		s.Do("press LoginFacebookDialog OnOKClick", "press BaseOK OnButtonOK", "press HomeView OnPlayButtonClick", "wait 1", "press LevelPackageView OnCloseButtonClick", "wait 1");
		// Rewriting the settings drops the flag, so the next login gets through. CheckIdMethod
		// counted once shows that the cancelled attempt never reached the server.
		Settings(Me, "Robin", "Tester", 5);
		string look = s.Do("press HomeView OnFacebookButtonClick", "wait 2", "look");
		Assert.Contains("[btn_logout_fb_1]", look);
		Assert.StartsWith(Me + "|Robin|Tester|", PlayerPrefs.GetString("LOGIN_USER_ID_KEY"));
		Assert.Equal(1, Calls("CheckIdMethod"));
		Assert.NotNull(server.Data.PlayerByFacebookId(Me).Result((int)GameMechanic.Classic, 1));
	}

	[Fact]
	public void LaterLoginAsksFirstThenTakesTheServersProgressAndExperience()
	{
		GameServers.Player known = Player(Me, "Robin", "Tester", 5000);
		// A server player with 5000 experience and results on levels 1 and 2. The first OK only
		// asks for confirmation and leaves local level 2 at -1. The second OK takes the server's
		// stars, best score and experience, and nothing is uploaded.
		known.SaveResult(1, 1, 700, 3, "");
		known.SaveResult(1, 2, 500, 2, "");
		server.Data.Players.Add(known);
		Session s = Start();
		Assert.Contains(Text("Your data will be synced with the data from your Facebook account. Confirm?"), s.Do("press LoginFacebookDialog OnOKClick", "wait 0.2", "look"));
		Assert.Equal(-1, DataManager.instance.GetStarStoryLevel(GameMechanic.Classic, 2));
		s.Do("press LoginFacebookDialog OnOKClick", "wait 0.2");
		Assert.Equal(3, DataManager.instance.GetStarStoryLevel(GameMechanic.Classic, 1));
		Assert.Equal(2, DataManager.instance.GetStarStoryLevel(GameMechanic.Classic, 2));
		Assert.Equal(700, DataManager.instance.GetStoryLevelBestScore(GameMechanic.Classic, 1));
		Assert.Equal("5000", PlayerPrefs.GetString(ExperienceManager.EXPERIENCE_KEY));
		Assert.Equal(known.Id, KPIManager.instance.kpiID);
		Assert.Equal(0, Calls("UpdatePlayerDataMethod"));
	}

	[Fact]
	public void LogoutTurnsTheButtonBackAndAnotherAccountClearsTheOldProgress()
	{
		Session s = Start();
		s.Do("press LoginFacebookDialog OnOKClick", "wait 0.2");
		DataManager.instance.SaveStoryLevel(GameMechanic.Classic, 1, 3);
		DataManager.instance.SaveStoryLevel(GameMechanic.Classic, 2, 2);
		// Pressing the Facebook button while logged in logs out and clears FriendIds and
		// friendList.
		string look = s.Do("press HomeView OnFacebookButtonClick", "look");
		Assert.Contains("[btn_login_fb_1]", look);
		Assert.Contains(Text("Logout successfully!"), look);
		Assert.Equal("", UserManager.instance.FriendIds);
		Assert.Null(UserManager.instance.friendList);

		Settings("100000000000009", "Kim", "Other", 1);
		// After a different account logs in, the stars saved for the old one are reset (level 1 to
		// 0, level 2 to -1), and the analytics id names the new server player.
		Assert.Contains("[btn_logout_fb_1]", s.Do("press BasicOKDialog OnButtonOK", "press HomeView OnFacebookButtonClick", "wait 1", "look"));
		Assert.Equal(0, DataManager.instance.GetStarStoryLevel(GameMechanic.Classic, 1));
		Assert.Equal(-1, DataManager.instance.GetStarStoryLevel(GameMechanic.Classic, 2));
		Assert.Equal("Kim", server.Data.PlayerById(KPIManager.instance.kpiID).firstName);
	}

	[Fact]
	public void AnalyticsGetAnIdAndTheLogSwitchForALoggedInPlayerThenEachActionReachesTheServer()
	{
		Session s = Start();
		// A start without login requests no analytics id.
		Assert.Equal(0, Calls("RequestIdMethod"));
		// A player whose login the server never answered: logged in, without an id.
		PlayerPrefs.SetString("LOGIN_USER_ID_KEY", Me + "|Robin|Tester|||||");
		// The restart reads the hand-written login, so it must request an id, and the server then
		// holds exactly one.
		s = Start(prefs: s.prefs);
		string id = server.Data.KpiIds.Single();
		Assert.Equal(id, KPIManager.instance.kpiID);
		Assert.True(KPIManager.instance.enableKPI);
		// Launched is sent at start and LeaderBoard when the ranking opens, both with that id.
		s.Do("press HomeView OnRankingButtonClick");
		Assert.Contains(server.Data.Actions, a => a["action"] == "Launched" && a["id"] == id);
		Assert.Contains(server.Data.Actions, a => a["action"] == "LeaderBoard" && a["id"] == id);
	}

	[Fact]
	public void StartFetchesTheBoardAndPackConfigsOnlyWhenTheirVersionsGrew()
	{
		// Board 5 is copied from the shipped table through JsonFx and its move is changed to 77.
		// With ConfigBoard at version 2 and the episode table at version 1 on the server, a
		// getConfigVersion start fetches both.
		JObject record = JObject.Parse(JsonFx.Json.JsonWriter.Serialize(ConfigManager.configMap.GetConfigBoardRecordByID(5)));
		record["move"] = 77;
		server.Data.Board.Add(new BoardRecord { id = 5, version = 2, mapRecord = record });
		server.Data.CommonVersions["ConfigBoard"] = 2;
		JArray episodes = JArray.Parse("[{'id':3,'name':'SweetTooth','description':'','unlock':false,'gemUnlock':0,'starUnlock':90}]");
		server.Data.Configs["episode"] = new VersionedConfig { version = 1, records = episodes };
		Session s = Start(config: "getConfigVersion");
		Assert.Equal(77, ConfigManager.configMap.GetConfigBoardRecordByID(5).move);
		Assert.Equal(200, ConfigManager.configMap.count);
		Assert.Equal(90, DataManager.instance.StarNumberToUnlockMechanic(GameMechanic.SweetTooth));

		// A second start with unchanged versions fetches neither again, so each fetch method is
		// counted only once.
		Start(prefs: s.prefs, config: "getConfigVersion");
		Assert.Equal(1, Calls("GetNewestConfigBoard"));
		Assert.Equal(1, Calls("GetEpisodeMethod"));

		server.Data.Board[0].mapRecord["move"] = 78;
		server.Data.CommonVersions["ConfigBoard"] = 3;
		// Raising ConfigBoard to 3 makes a plain start fetch the record with move 78.
		Start(prefs: s.prefs);
		Assert.Equal(78, ConfigManager.configMap.GetConfigBoardRecordByID(5).move);

		// The network drops right after the version check: the next start fetches the newer board.
		server.Data.Board[0].mapRecord["move"] = 79;
		server.Data.CommonVersions["ConfigBoard"] = 4;
		Action<string> log = server.Log;
		server.Log = line =>
		{
			log(line);
			if (line.Contains("GetCommonVersion"))
			{
				WWW.ServerAddress = null;
			}
		};
		Start(prefs: s.prefs);
		server.Log = log;
		Start(prefs: s.prefs);
		Assert.Equal(79, ConfigManager.configMap.GetConfigBoardRecordByID(5).move);
	}

	[Fact]
	public void ConfigDataManagersSwitchesUploadThePackAndAdsSettingsAndTheRankingTestData()
	{
		// One start runs all three comma-separated switches. The wait gives the uploads time to
		// land before server.Data is read.
		Start(config: "updateEpisodeConfig,updateAdsConfig,generateRankingInfo").Do("wait 1");
		Assert.Equal(1, server.Data.Configs["episode"].version);
		Assert.Equal(8, server.Data.Configs["episode"].records.Count());
		Assert.Equal("20", server.Data.AdsConfig["ReplayShow"]);
		Assert.Equal("50", server.Data.AdsConfig["ExpShow"]);
		Assert.Equal(new[] { "333", "334", "335", "336", "337" }, server.Data.Players.Select(p => p.pfId));
		Assert.All(server.Data.Players, p => Assert.Equal(3, p.Result(1, 1).star));
	}

	[Fact]
	public void AdsSettingsComeWithALevelAndTheAdKeysOnceADay()
	{
		// ReplayShow "7" becomes LEVEL_NOT_SHOW_ADS 7, and ExpShow "31" becomes EXP_TO_SHOW_ADS
		// 30. Of the two inter units, only I1 is used.
		server.Data.AdsConfig["ReplayShow"] = "7";
		server.Data.AdsConfig["ExpShow"] = "31";
		foreach (string[] ad in new[] { new[] { "reward", "admod", "R1" }, new[] { "inter", "google", "I1" }, new[] { "banner", "google", "B1" }, new[] { "inter", "other", "X" } })
		{
			server.Data.AdUnits.Add(new AdUnit { platform = "ad", type = ad[0], provider = ad[1], key = ad[2] });
		}
		string prefs = LoggedIn();
		try
		{
			Start("PauseView", prefs);
			Assert.Equal(7, GameConfig.LEVEL_NOT_SHOW_ADS);
			Assert.Equal(30, GameConfig.EXP_TO_SHOW_ADS);
			Assert.Equal(new[] { "R1", "I1", "B1" }, new[] { EAdController.GetAdmodRewardKey(), EAdController.GetAdmodVideoKey(), EAdController.GetAdmodBannerKey() });
			// Keeps the request counts so far. A second start on the same day must not ask again,
			// so the key changed to R2 shows only after ADS_EXPIRED_KEY is set to yesterday.
			int settings = Calls("GetAdsConfig1Method"), keys = Calls("GetAdInfoMethod");
			server.Data.AdUnits[0].key = "R2";
			Start("PauseView", prefs);
			Assert.Equal(settings, Calls("GetAdsConfig1Method"));
			Assert.Equal(keys, Calls("GetAdInfoMethod"));
			PlayerPrefs.SetString("ADS_EXPIRED_KEY", DateTime.Now.AddDays(-1).ToShortDateString());
			Start(prefs: prefs);
			Assert.Equal("R2", EAdController.GetAdmodRewardKey());
		}
		finally
		{
			// Both values are static, so the finally block sets them back to 20 and 49 for later
			// tests.
			GameConfig.LEVEL_NOT_SHOW_ADS = 20;
			GameConfig.EXP_TO_SHOW_ADS = 49;
		}
	}

	[Fact]
	public void TheInviteAndAdsSettingsThrottlesOpenAfter23Hours()
	{
		Start("PauseView", online: false);
		GameManager game = GameManager.instance;
		// For each throttle, a missing key opens once and then shuts. A stamp 22.9 hours old keeps
		// it shut, while one 23.1 hours old opens it and it shuts again right after. So every true
		// answer also stores a fresh stamp.
		foreach (KeyValuePair<string, Func<bool>> throttle in new Dictionary<string, Func<bool>> { { "SHOW_INVITE_FRIENDS_TIME_IN_DAY_KEY", game.CheckIfShowInviteFriendsDialog }, { "GET_ADS_CONFIG_TIME_SPAN_KEY", game.CheckIfGetAdsConfig } })
		{
			PlayerPrefs.DeleteKey(throttle.Key);
			Assert.True(throttle.Value());
			Assert.False(throttle.Value());
			PlayerPrefs.SetString(throttle.Key, TimerManager.DateToTimeStamp(DateTime.Now.AddHours(-22.9)).ToString());
			Assert.False(throttle.Value());
			PlayerPrefs.SetString(throttle.Key, TimerManager.DateToTimeStamp(DateTime.Now.AddHours(-23.1)).ToString());
			Assert.True(throttle.Value());
			Assert.False(throttle.Value());
		}
	}

	[Fact]
	public void RankingShowsTheServersRankingAndClosesBackWhereItWasOpened()
	{
		// Four players with 900 down to 600 experience rank above the logged-in player, who takes
		// row 4, the only highlighted row.
		server.Data.Players.AddRange(new[] { Player("200000000000001", "Ann", "Top", 900), Player("200000000000002", "Bob", "Second", 800),
			Player("200000000000003", "Cy", "Third", 700), Player("200000000000004", "Bartholomew", "Longname", 600) });
		Session s = Start(prefs: LoggedIn());
		string look = s.Do("press HomeView OnRankingButtonClick", "wait 1", "look");
		// Rows 0 to 2 show cups instead of a rank number. Row 3 shows "4." and its long name is
		// cut short with "...".
		Assert.Contains("lb_row_0/ld_cup: <cup_gold>", look);
		Assert.Contains("lb_row_1/ld_cup: <cup_silver>", look);
		Assert.Contains("lb_row_2/ld_cup: <cup_copper>", look);
		Assert.DoesNotContain("lb_row_2/rank", look);
		Assert.Contains("lb_row_3/rank: 4.", look);
		Assert.Contains("lb_row_3/name: Bartholomew L...", look);
		Assert.Contains("lb_row_4/ld_highlight: <row_alltime_selected>", look);
		Assert.Single(look.Split('\n'), l => l.Contains("ld_highlight"));
		Assert.Contains("View: HomeView", s.Do("press RankingView OnCloseButtonClick", "wait 1", "look"));

		// Opened from the pack list, the ranking closes back there. Opened during play, it pauses
		// the game, and closing it resumes play with the game view empty.
		Assert.Contains("lb_row_4", s.Do("press HomeView OnPlayButtonClick", "wait 1", "press LevelPackageView OnTournamentButtonClick", "wait 1", "look"));
		Assert.Contains("View: LevelPackageView", s.Do("press RankingView OnCloseButtonClick", "wait 1", "look"));

		s.Do("press pack_Classic OnClickMe", "wait 2");
		Assert.Contains("View: RankingView", s.Do("press InGameMenuManager OnTournamentButtonClick", "wait 1", "look"));
		Assert.Contains("state Pause", s.Do("look"));
		look = s.Do("press RankingView OnCloseButtonClick", "wait 1", "look");
		Assert.Contains("View: EmptyView", look);
		Assert.Contains("state Playing", look);
	}

	[Fact]
	public void RankingOpenedTwiceShowsEachRowOnce()
	{
		server.Data.Players.Add(Player("200000000000001", "Ann", "Top", 900));
		Session s = Start(prefs: LoggedIn());
		s.Do("press HomeView OnRankingButtonClick", "wait 1", "press RankingView OnCloseButtonClick", "wait 1");
		string look = s.Do("press HomeView OnRankingButtonClick", "wait 1", "look");
		// One other player plus the logged-in one give two name lines after the second opening, so
		// rows from the first opening are not kept.
		Assert.Equal(2, look.Split('\n').Count(l => l.Contains("/name: ")));
	}

	[Fact]
	public void AWonLevelGoesToTheServerAndVictoryRanksTheFriendsOnIt()
	{
		GameServers.Player friend = Player(Friends[0], "Casey", "Example");
		friend.SaveResult(1, 1, 900, 3, "");
		server.Data.Players.Add(friend);
		// Starting at VictoryView sends the player's level 1 win up with a non-empty rule. The
		// board then ranks the friend's 900 first and the player's uploaded score second.
		Session s = Start("VictoryView", LoggedIn());
		var mine = server.Data.PlayerByFacebookId(Me).Result(1, 1);
		Assert.Equal(3, mine.star);
		Assert.NotEmpty(mine.rule);
		string look = s.Do("look");
		Assert.Contains("vic_ranking_row_0/vic_score: 900", look);
		Assert.Contains("vic_ranking_row_1/vic_score: " + mine.score, look);
	}

	[Fact]
	public void InviteAtLevel7PagesSearchesSelectsAndSendsToTheChosenThenWaits23Hours()
	{
		Settings(Me, "Robin", "Tester", 60);
		Session s = LoggedInWithLevels1To6Won();
		string look = s.Do("press HomeView OnPlayButtonClick", "wait 1", "press pack_Classic OnClickMe", "wait 2", "look");
		Assert.Contains("View: InviteFriendView", look);
		// Sixty invitable friends: the first page shows rows 0 to 49, and nothing is checked yet.
		// Select all marks all 60, and row 59 shows checked after the scroll event.
		Assert.Contains("iv_row_49/if_name: Name50 Even", look);
		Assert.DoesNotContain("iv_row_50", look);
		Assert.DoesNotContain("checkmark", look);
		s.Do("press InviteFriendView OnSelectAllButtonClick");
		Assert.Contains("iv_row_59/if_checked/checkmark", s.Do("press InviteFriendScrollView OnScrollviewChangeOffset 0,0", "look"));
		Assert.Equal(60, UserManager.instance.invitedFriendList.Count);

		s.Do("press InviteFriendView OnSelectAllButtonClick");
		Assert.Empty(UserManager.instance.invitedFriendList);
		// A second select all clears every mark. Tapping rows 0, 1, 3 and then 0 again leaves
		// invite-2 and invite-4 chosen. Searching "Even" lists the 30 even names, with Name4
		// checked in row 1 and Name6 unchecked in row 2.
		look = s.Do("press iv_row_0 OnClick", "press iv_row_1 OnClick", "press iv_row_3 OnClick", "press iv_row_0 OnClick", "press searchField Type Even", "look");
		Assert.Contains("iv_row_29/if_name: Name60 Even", look);
		Assert.DoesNotContain("iv_row_30", look);
		Assert.DoesNotContain("Odd", look);
		Assert.Contains("iv_row_1/if_checked/checkmark", look);
		Assert.DoesNotContain("iv_row_2/if_checked/checkmark", look);
		string sent = null;
		UserManager.instance.OnSendInviteFriendRequestFinished += result => sent = (string)result;
		Assert.Contains("View: EmptyView", s.Do("press InviteFriendView OnSendButtonClick", "wait 1", "look"));
		// The send result is JSON whose "to" array lists the chosen ids in order.
		List<string> to = JObject.Parse(sent)["to"].Select(t => (string)t).ToList();
		Assert.Equal(new[] { "invite-2", "invite-4" }, to);

		DataManager.instance.SaveStoryLevel(GameMechanic.Classic, 7, 3);
		// With level 7 won and the invite shown within the last 23 hours, the pack opens level 8
		// without the invite view.
		Assert.DoesNotContain("InviteFriendView", s.Do("press InGameMenuManager OnBackButtonClick", "wait 2", "press pack_Classic OnClickMe", "wait 2", "look"));
		Assert.Contains("Level: " + Text("Stage") + " 8", s.Do("look"));
	}

	[Fact]
	public void AnInviteListOpenedEmptyAndLeftDoesNotStopALaterLogin()
	{
		Settings(Me, "Robin", "Tester", 0);
		Session s = LoggedInWithLevels1To6Won();
		// With no invitable friends the invite view still opens. After leaving it and logging out,
		// a login with five must fill friendList, and CheckIdMethod is counted once for each of
		// the two logins.
		Assert.Contains("View: InviteFriendView", s.Do("press HomeView OnPlayButtonClick", "wait 1", "press pack_Classic OnClickMe", "wait 2", "look"));
		s.Do("press InviteFriendView OnCloseButtonClick", "wait 1", "press InGameMenuManager OnBackButtonClick", "wait 2", "press LevelPackageView OnCloseButtonClick", "wait 1");
		s.Do("press HomeView OnFacebookButtonClick", "press BasicOKDialog OnButtonOK");
		Settings(Me, "Robin", "Tester", 5);
		Assert.Contains("[btn_logout_fb_1]", s.Do("press HomeView OnFacebookButtonClick", "wait 1", "look"));
		Assert.Equal(5, UserManager.instance.friendList.Count);
		Assert.Equal(2, Calls("CheckIdMethod"));
	}

	[Fact]
	public void AProfileTheServerDoesNotHoldEndsTheWaitWithAnError()
	{
		Session s = Start(prefs: LoggedIn());
		// Clearing Players leaves no profile to return. The completed event must get "ERROR", and
		// the indicator shown by hand must be hidden again.
		server.Data.Players.Clear();
		object answer = null;
		GameService service = new GameService();
		service.GetProfileMethodCompleted += result => answer = result;
		GUIManager.instance.ShowLoadingIndicator(true);
		UserManager.instance.StartCoroutine(service.GetUserProfile());
		Assert.DoesNotContain("Loading indicator", s.Do("wait 1", "look"));
		Assert.Equal("ERROR", answer);
	}

	[Fact]
	public void ShareAsksALoggedOutPlayerToLogInThenPostsTheStory()
	{
		Session s = Start().Dismiss();
		// Sharing while logged out asks for a login. Confirming logs in, and after Dismiss a
		// second share posts the story.
		Assert.Contains(Text("Player does not login FB yet..."), s.Do("press UserManager ShareFB", "look"));
		s.Do("press ConfirmationKDialog OnOKClick", "wait 0.2");
		s.Dismiss();
		Assert.Contains("Share FB successfully!", s.Do("press UserManager ShareFB", "look"));
	}

	[Fact]
	public void TheWebPagesMessagesLogInListFriendsAndAnswerInvites()
	{
		Session s = Start().Dismiss();
		// Each OnReceivedCallback message is a name and a payload separated by ';'. A Friends list
		// followed by a Profile logs the player in, saves the account and registers it on the
		// server.
		s.Do("press UserManager OnReceivedCallback Friends;" + string.Join(",", Friends),
			"press UserManager OnReceivedCallback Profile;{\"id\":\"" + Me + "\",\"first_name\":\"Robin\",\"last_name\":\"Web\",\"picture\":{\"data\":{\"url\":\"https://img.example.com/me.png\"}}}", "wait 0.2");
		Assert.StartsWith(Me + "|Robin|Web|", PlayerPrefs.GetString("LOGIN_USER_ID_KEY"));
		Assert.Equal(string.Join(",", Friends), UserManager.instance.FriendIds);
		Assert.Equal("Web", server.Data.PlayerByFacebookId(Me).lastName);
		Assert.Equal(server.Data.PlayerByFacebookId(Me).Id, KPIManager.instance.kpiID);

		// An InviteFriendList message fills friendList, and SendInvite hands its JSON unchanged to
		// OnSendInviteFriendRequestFinished.
		s.Do("press UserManager OnReceivedCallback InviteFriendList;{\"data\":[{\"id\":\"t1\",\"first_name\":\"Alex\",\"last_name\":\"Demo\",\"picture\":{\"data\":{\"url\":\"https://img.example.com/t1.png\"}}}]}");
		Assert.Equal("Alex", UserManager.instance.friendList.Single().FirstName);
		object answer = null;
		UserManager.instance.OnSendInviteFriendRequestFinished += result => answer = result;
		s.Do("press UserManager OnReceivedCallback SendInvite;{\"request\":\"5\",\"to\":[\"t1\"]}");
		Assert.Equal("{\"request\":\"5\",\"to\":[\"t1\"]}", answer);
	}

	[Fact]
	public void WithTheServerStoppedCallsFailAsTheCodeHandlesThemAndPlayGoesOn()
	{
		string prefs = LoggedIn();
		Session s = Start(prefs: prefs);
		server.Stop();
		// Marks the server as stopped so Dispose skips a second Stop. The ranking request then
		// fails with the connect message and hides the loading indicator, while a level still
		// starts.
		stopped = true;
		string look = s.Do("press HomeView OnRankingButtonClick", "wait 1", "look");
		Assert.Contains(Text("Connect to server failed!"), look);
		Assert.DoesNotContain("Loading indicator", look);
		look = s.Do("press BasicOKDialog OnButtonOK", "press RankingView OnCloseButtonClick", "wait 1", "press HomeView OnPlayButtonClick", "wait 1", "press pack_Classic OnClickMe", "wait 2", "look");
		Assert.Contains("state Playing", look);

		// A new start with the server gone opens on a BaseOK dialog.
		Assert.Contains("Dialog: BaseOK", Start(prefs: prefs).Do("look"));
	}

	[Fact]
	public void TheEditorsSaveUploadsTheLevelAndKeepsTheReturnedVersion()
	{
		string assets = Path.Combine(Path.GetTempPath(), "candy-assets-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(assets, "Config"));
		foreach (string file in Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "Config")))
		{
			File.Copy(file, Path.Combine(assets, "Config", Path.GetFileName(file)));
		}
		// The config files are copied to a new temp folder, so the editor's save writes to the
		// copy. The finally block sets the path back to null.
		Application.streamingAssetsPath = assets;
		try
		{
			Session s = Start("ConfigView");
			s.Do("press boardSizeInput Type 3", "press ConfigView OnButtonCreateBoard");
			// Builds a 3 by 3 board: after each region is chosen, cells x:0 get Orange, x:1 Green
			// and x:2 Blue.
			foreach (string region in new[] { "Orange", "Green", "Blue" })
			{
				s.Do("tap " + region);
				for (int x = 0; x < 3; x++)
				{
					s.Do("tap " + x + ":" + Array.IndexOf(new[] { "Orange", "Green", "Blue" }, region));
				}
			}
			Assert.Contains("Save config successfull!", s.Do("press ConfigView OnButtonGenerate", "press ConfigView OnButtonSave", "look"));
			BoardRecord saved = server.Data.Board.Single();
			Assert.Equal(200, saved.id);
			Assert.Equal("3", (string)saved.mapRecord["size"]);
			// The game keeps the version the server returned, so the next start sees no newer
			// board and fetches nothing.
			Assert.Equal(saved.version, PlayerPrefs.GetInt("ConfigBoardVersion"));
			Start(prefs: s.prefs);
			Assert.Equal(0, Calls("GetNewestConfigBoard"));
		}
		finally
		{
			Application.streamingAssetsPath = null;
		}
	}

	[Fact]
	public void GameCenterAnswersThatNobodyIsSignedInAndTheGameLeavesItThere()
	{
		TextWriter sink = Debug.Sink;
		StringWriter log = new StringWriter();
		Debug.Sink = log;
		try
		{
			// The offline start logs that nobody is signed in and raises no engine exception.
			// After an online start too, the local user stays unauthenticated, GlobalId stays
			// empty, and CheckIdMethod is never called.
			Start(online: false);
			Assert.Contains("Social.Authenticate: not signed in", log.ToString());
			Assert.Empty(Engine.Exceptions);
			Start();
		}
		finally
		{
			Debug.Sink = sink;
		}
		Assert.False(Social.localUser.authenticated);
		Assert.Equal("", UserManager.instance.GlobalId);
		Assert.Equal(0, Calls("CheckIdMethod"));
		Assert.Empty(Engine.Exceptions);
	}
}

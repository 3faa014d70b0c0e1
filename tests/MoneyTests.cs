/*
 * Drives the game through Session commands ("press", "wait", "look") to check the shop, paid and
 * unpaid purchases, restore, the re-granting of owned goods at start, and when ads show. Each test
 * that uses Server gets a GameServer started on port 0, optionally seeded with three ad units, and
 * stops it in a finally block. Each test that turns on paid answers with
 * SoomlaStore.AnswerPaidForTests(true) turns them off again in its finally block, so a failed
 * assertion cannot leave purchases paid for the tests that follow. Start gives every session the
 * same Facebook settings file, which the static constructor writes once.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServers;
using Soomla.Profile;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop, purchases through the billing stand-in (unpaid unless the test says paid), restore,
/// owned goods at start, and the ads.
/// </summary>
public class MoneyTests
{
	/// <summary>
	/// The path is fixed and shared by every session these tests start, so each of them signs in as
	/// the same account.
	/// </summary>
	private static readonly string FacebookFile = Path.Combine(Path.GetTempPath(), "money-facebook.json");

	static MoneyTests()
	{
		// The profile has an id and a name, and both friend arrays are empty.
		File.WriteAllText(FacebookFile, "{\"profile\": {\"id\": \"300000000000001\", \"first_name\": \"Mo\", \"last_name\": \"Ney\"}, \"friends\": [], \"invitable_friends\": []}");
	}

	/// <summary>Player's start with a Facebook account of the test's own.</summary>
	private static Session Start(GameServer server, string prefs = null)
	{
		// A null server gives the session a null address. When prefs names an earlier session's
		// folder, the new start keeps that player's saved state, such as a login.
		return new Session(server: server == null ? null : server.Address, facebook: FacebookFile, prefsFolder: prefs).Dismiss();
	}

	private static GameServer Server(bool ads = false)
	{
		GameServer server = new GameServer(null);
		if (ads)
		{
			foreach (string type in new[] { "banner", "inter", "reward" })
			{
				// Seeds one unit per type for provider "admod", each keyed "unit-" plus its type.
				// AdsArePreparedForALoggedInPlayerAndShowAroundTheLevel reads "unit-inter" and
				// "unit-banner" back through EAdController.
				server.Data.AdUnits.Add(new AdUnit { platform = "ad", type = type, provider = "admod", key = "unit-" + type });
			}
		}
		// The units are added before Start, so they are already in Data when the first request
		// arrives.
		server.Start(0);
		return server;
	}

	/// <summary>Starts the Classic level given (its earlier levels won); a logged-in player past level 7
	/// is first offered the invite view, which is closed.</summary>
	private static void PlayClassicLevel(Session s, int level)
	{
		// Saves 3 stars on every earlier level so the pack opens on the wanted one. For example,
		// level 8 saves levels 1 to 7, and the final assert checks that gameplayLevelCount is then
		// 8.
		for (int l = 1; l < level; l++)
		{
			DataManager.instance.SaveStoryLevel(GameMechanic.Classic, l, 3);
		}
		s.Do("press HomeView OnPlayButtonClick", "wait 1", "press pack_Classic OnClickMe", "wait 3");
		// The invite view is closed only when it is the current view, so the helper also works for
		// a player who is not offered it.
		if (ViewManager.instance.curView == ViewIndex.InviteFriendView)
		{
			s.Do("press InviteFriendView OnCloseButtonClick", "wait 1");
		}
		Assert.Equal(level, DataManager.instance.gameplayLevelCount);
	}

	/// <summary>
	/// Loses the level, checks that the game-over screen shows no banner, and replays. It returns
	/// how many OnUserCloseAds events were raised after this call. The handler is added on each
	/// call and is not removed, so the counter covers only events from this call onward.
	/// </summary>
	private static int AdsClosedOnReplay(Session s)
	{
		int closed = 0;
		GeneralAdsManager.instance.OnUserCloseAds += () => closed++;
		Assert.DoesNotContain("Ad banner", s.Do("press GameManager GameOver False", "wait 2", "look"));
		s.Do("press OutOfStarView OnButtonReplay", "wait 3");
		Assert.Equal(GameState.Playing, GameManager.instance.gameState);
		return closed;
	}

	[Fact]
	public void ShopOpensFromHomePacksAndMoreStarsAndClosesBackWhereItWas()
	{
		Session s = Start(null);
		string look = s.Do("press HomeView OnShopButtonClick", "wait 1", "look");
		Assert.Contains("View: ShopView", look);
		Assert.Contains("btnRemoveAds", look);
		Assert.Contains("btnPremium", look);
		Assert.Contains("View: HomeView", s.Do("press ShopView OnHomeButtonClick", "wait 1", "look"));
		// The shop is opened a second time from the level pack list, and its Home button must
		// return there rather than to HomeView.
		s.Do("press HomeView OnPlayButtonClick", "wait 1", "press LevelPackageView OnShopButtonClick", "wait 1");
		Assert.Contains("View: LevelPackageView", s.Do("press ShopView OnHomeButtonClick", "wait 1", "look"));
		// At start SweetTooth is locked, so pressing it opens MoreStarsDialog, whose unlock button
		// leads to the shop.
		s.Do("press pack_SweetTooth OnClickMe", "wait 1");
		Assert.Contains("View: ShopView", s.Do("press MoreStarsDialog OnUnlockButton", "wait 1", "look"));
		Assert.Contains("View: LevelPackageView", s.Do("press ShopView OnHomeButtonClick", "wait 1", "look"));
	}

	[Fact]
	public void UnpaidPurchasesEndCancelledAndGrantNothing()
	{
		GameServer server = Server();
		TextWriter sink = Debug.Sink;
		StringWriter log = new StringWriter();
		try
		{
			Session s = Start(server);
			// The sink is swapped only after Start, so the log collects just the purchase
			// messages. The finally block puts the old sink back for later tests.
			Debug.Sink = log;
			// Both buys run with paid answers off, so each one ends cancelled. No loading
			// indicator or dialog stays up, and both buy buttons remain.
			string look = s.Do("press HomeView OnShopButtonClick", "wait 1", "press ShopView OnBuyRemoveAdsButtonClick",
				"press ShopView OnBuyPremiumButtonClick", "wait 1", "look");
			Assert.DoesNotContain("Loading indicator", look);
			Assert.DoesNotContain("Dialog:", look);
			Assert.Contains("btnRemoveAds", look);
			Assert.Contains("btnPremium", look);
			Assert.False(DataManager.instance.RemoveAds);
			Assert.False(DataManager.instance.BoughtPremium);
			Assert.Contains("Purchase product cancelled: " + IAPAssets.NO_ADS_PRODUCT_ID, log.ToString());
			Assert.Contains("Purchase product cancelled: " + IAPAssets.PREMIUM_PRODUCT_ID, log.ToString());
		}
		finally
		{
			Debug.Sink = sink;
			server.Stop();
		}
	}

	[Fact]
	public void PressCannotSetRemoveAds()
	{
		Session s = Start(null);
		// Press only reaches public members, so the command returns this error text and the flag
		// stays false.
		Assert.Contains("has no public set_RemoveAds", s.Do("press DataManager set_RemoveAds True"));
		Assert.False(DataManager.instance.RemoveAds);
	}

	[Fact]
	public void PaidRemoveAdsIsGrantedAndToldToTheServer()
	{
		GameServer server = Server();
		try
		{
			Session s = Start(server);
			// Logs in first, so the server holds a player record to which the purchase can be
			// reported.
			s.Do("press HomeView OnFacebookButtonClick", "wait 2");
			s.Do("press HomeView OnShopButtonClick", "wait 1");
			SoomlaStore.AnswerPaidForTests(true);
			string look = s.Do("press ShopView OnBuyRemoveAdsButtonClick", "wait 2", "look");
			Assert.True(DataManager.instance.RemoveAds);
			Assert.Contains("Dialog: ShopDialog", look);
			Assert.Contains(LocalizationManager.StringForKey("Remove Ads successfully!"), look);
			// server.Lock guards Data while the server may still be writing it.
			lock (server.Lock)
			{
				Assert.Contains(server.Data.Players.Single().items, i => i["item_id"] == "1" && i["type"] == "ip");
			}
		}
		finally
		{
			SoomlaStore.AnswerPaidForTests(false);
			server.Stop();
		}
	}

	[Fact]
	public void PremiumUnlocksEveryPackAndRemoveAdsOnlyTheAds()
	{
		GameServer server = Server();
		try
		{
			Session s = Start(server);
			SoomlaStore.AnswerPaidForTests(true);
			// After Remove Ads is bought, going home and reopening the shop rebuilds it without
			// btnRemoveAds but with btnPremium. That purchase alone leaves SweetTooth locked.
			string look = s.Do("press HomeView OnShopButtonClick", "wait 1", "press ShopView OnBuyRemoveAdsButtonClick", "press ShopDialog OnButtonOK",
				"press ShopView OnHomeButtonClick", "wait 1", "press HomeView OnShopButtonClick", "wait 1", "look");
			Assert.DoesNotContain("btnRemoveAds", look);
			Assert.Contains("btnPremium", look);
			Assert.True(DataManager.instance.RemoveAds);
			Assert.False(DataManager.instance.UnlockStatusOfMechanic(GameMechanic.SweetTooth));

			// Premium is bought on top of it. Its success text names both the ads removal and the
			// unlocking, and every one of the six listed packs must then report unlocked.
			look = s.Do("press ShopView OnBuyPremiumButtonClick", "look");
			Assert.Contains(LocalizationManager.StringForKey("Remove Ads and unlock packages successfully!"), look);
			Assert.DoesNotContain("btnPremium", look);
			Assert.Equal("True", PlayerPrefs.GetString("BOUGHT_PREMIUM_KEY"));
			foreach (GameMechanic pack in new[] { GameMechanic.Classic, GameMechanic.SweetTooth, GameMechanic.MagicBubble, GameMechanic.PirateWitch, GameMechanic.SlotWheel, GameMechanic.RandomMode })
			{
				Assert.True(DataManager.instance.UnlockStatusOfMechanic(pack), pack + " stays locked");
			}
		}
		finally
		{
			SoomlaStore.AnswerPaidForTests(false);
			server.Stop();
		}
	}

	[Fact]
	public void RestoreFailsWithNothingOwnedAndSucceedsWithWhatTheStoreHolds()
	{
		GameServer server = Server();
		try
		{
			Session s = Start(server);
			string look = s.Do("press HomeView OnShopButtonClick", "wait 1", "press ShopView OnRestoreTransactionClick", "look");
			Assert.Contains("Dialog: BaseOK", look);
			Assert.Contains(LocalizationManager.StringForKey("Restore failed!"), look);
			SoomlaStore.AnswerPaidForTests(true);
			s.Do("press BaseOK OnButtonOK", "press ShopView OnBuyRemoveAdsButtonClick", "press ShopDialog OnButtonOK");
			look = s.Do("press ShopView OnRestoreTransactionClick", "look");
			Assert.Contains("Dialog: ShopDialog", look);
			Assert.Contains(LocalizationManager.StringForKey("Restore successfully!"), look);
		}
		finally
		{
			SoomlaStore.AnswerPaidForTests(false);
			server.Stop();
		}
	}

	[Fact]
	public void WhatTheStoreHoldsIsGrantedAgainAtStart()
	{
		try
		{
			// A first start sets the game up, then StoreInventory buys premium directly while paid
			// answers are on. The second start must grant premium, ads removal and PirateWitch
			// from the store's holdings.
			Start(null);
			SoomlaStore.AnswerPaidForTests(true);
			StoreInventory.BuyItem(IAPAssets.PREMIUM_PRODUCT_ID);
			Start(null);
			Assert.True(DataManager.instance.BoughtPremium);
			Assert.True(DataManager.instance.RemoveAds);
			Assert.True(DataManager.instance.UnlockStatusOfMechanic(GameMechanic.PirateWitch));
		}
		finally
		{
			SoomlaStore.AnswerPaidForTests(false);
		}
		// With paid answers turned off, the store no longer reports premium as held, and a further
		// start leaves both flags false.
		Start(null);
		Assert.False(DataManager.instance.BoughtPremium);
		Assert.False(DataManager.instance.RemoveAds);
	}

	[Fact]
	public void AdsArePreparedForALoggedInPlayerAndShowAroundTheLevel()
	{
		GameServer server = Server(true);
		try
		{
			Session s = Start(server);
			s.Do("press HomeView OnFacebookButtonClick", "wait 2");
			// The second start reuses the first session's prefs, so the player starts already
			// logged in.
			s = Start(server, s.prefs);
			Assert.Equal("unit-inter", EAdController.GetAdmodVideoKey());
			Assert.Equal("unit-banner", EAdController.GetAdmodBannerKey());
			Assert.True(GeneralAdsManager.instance.CanShowAds());
			// Plays one level past LEVEL_NOT_SHOW_ADS, the first level where ads show. For
			// example, a threshold of 20 gives level 21.
			PlayClassicLevel(s, GameConfig.LEVEL_NOT_SHOW_ADS + 1);
			Assert.Contains("Ad banner: on screen", s.Do("look"));
			// Exactly one ad is closed on replay, and the banner is back once play resumes.
			Assert.Equal(1, AdsClosedOnReplay(s));
			Assert.Contains("Ad banner: on screen", s.Do("look"));
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void AnAdWatchedOnGameOverWithMovesLeftResumesPlayForALoggedInPlayer()
	{
		GameServer server = Server(true);
		try
		{
			Session s = Start(server);
			s.Do("press HomeView OnFacebookButtonClick", "wait 2");
			// Starts straight at the GameOver view with the logged-in prefs and 5 moves left.
			// Watching the ad must then resume play with the game view empty.
			s = new Session(view: "GameOver", server: server.Address, facebook: FacebookFile, prefsFolder: s.prefs).Dismiss();
			Assert.Equal(5, GameManager.instance.move);
			string look = s.Do("wait 1", "press GameOver OnOpenAdsButtonClick", "wait 2", "look");
			Assert.Contains("View: EmptyView", look);
			Assert.Contains("state Playing", look);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void NoAdWithoutLoginAtOrBelowTheThresholdOrWithAdsRemoved()
	{
		GameServer server = Server(true);
		try
		{
			Session s = Start(server);
			Assert.False(GeneralAdsManager.instance.CanShowAds());
			s.Do("press HomeView OnFacebookButtonClick", "wait 2");
			// Right after the login, ads still cannot show. One more second of waiting makes them
			// ready.
			Assert.False(GeneralAdsManager.instance.CanShowAds());
			s.Do("wait 1");
			Assert.True(GeneralAdsManager.instance.CanShowAds());
			// At the threshold level itself, no ad is closed on replay.
			PlayClassicLevel(s, GameConfig.LEVEL_NOT_SHOW_ADS);
			Assert.Equal(0, AdsClosedOnReplay(s));

			// RemoveAds is set in code, and the next start reuses these prefs. CanShowAds still
			// answers true, yet no banner shows and no ad is closed, so the removal takes effect
			// where ads are displayed.
			DataManager.instance.RemoveAds = true;
			s = Start(server, s.prefs);
			PlayClassicLevel(s, GameConfig.LEVEL_NOT_SHOW_ADS + 1);
			Assert.True(GeneralAdsManager.instance.CanShowAds());
			Assert.DoesNotContain("Ad banner", s.Do("look"));
			Assert.Equal(0, AdsClosedOnReplay(s));
		}
		finally
		{
			server.Stop();
		}
	}
}

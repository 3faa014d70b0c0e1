/*
 * Builds the ViewManager's views in code, each a UI object named after its View class under the
 * manager, and fills their fields with the parts built beneath them. Views creates fourteen views
 * in a fixed list order, plus two viewport corner markers. CanvasAt, Panel, Scroll and Btn give
 * the shapes that repeat: a Content/UnityNewUI canvas chain, a Panel inside it, and a scroll list
 * whose Scrollbar and NoItemMessage children the list components find by name. Home, GameOver and
 * the editor instead put NGUI widgets (sprites, labels, inputs) straight on the view. Most list
 * and view components are added last, after their children exist, so their setup callbacks can
 * point at those children.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The views under the ViewManager, one per ViewIndex. Most keep their uGUI part in a canvas at
/// Content/UnityNewUI (the views and scroll lists look it up to give it the UI camera); a scroll
/// list is ScrollView (ScrollRect) / Viewport / Grid, with a Scrollbar.
/// </summary>
public static partial class Interface
{
	/// <summary>
	/// The pack list is built in this order, and RandomMode is included.
	/// </summary>
	private static readonly GameMechanic[] Packs = { GameMechanic.Classic, GameMechanic.SweetTooth, GameMechanic.MagicBubble,
		GameMechanic.PirateWitch, GameMechanic.SlotWheel, GameMechanic.RandomMode };

	public static void Views(ViewManager manager)
	{
		Transform m = manager.transform;
		// Fourteen views in this order. EmptyView and PauseView get nothing beyond their root
		// object and component.
		manager.views = new List<View> { View<EmptyView>(m), Victory(m), Home(m), Over(m), View<PauseView>(m), Editor(m), Shop(m), Ranking(m),
			Invite(m), Tutorial(m), Packages(m), OutOfStar(m), Languages(m), LevelUp(m) };
		// These mark the corners of a 720 × 1280 area centred on the manager: (-360, 640) is
		// top-left and (360, -640) is bottom-right.
		manager.viewportTop = At(Make.Go("ViewportTop", m), -360, 640).transform;
		manager.viewportBottom = At(Make.Go("ViewportBottom", m), 360, -640).transform;
	}

	private static T View<T>(Transform parent) where T : View
	{
		// The object is named after the class, e.g. "HomeView".
		return Make.Ui(typeof(T).Name, parent).Add<T>();
	}

	/// <summary>The canvas at that path under the owner (the last part holds the Canvas).</summary>
	private static Transform CanvasAt(Transform owner, string path = "Content/UnityNewUI")
	{
		// Each path part becomes a new UI child of the previous one: the default gives Content,
		// then UnityNewUI under it, with the Canvas on UnityNewUI. A second call on the same owner
		// builds a second chain.
		foreach (string part in path.Split('/'))
		{
			owner = Make.Ui(part, owner).transform;
		}
		owner.gameObject.Add<Canvas>();
		return owner;
	}

	private static Transform Panel(Component view)
	{
		// Panel and CanvasAt create new objects on every call, so each view calls them once.
		return Make.Ui("Panel", CanvasAt(view.transform)).transform;
	}

	/// <summary>A scroll list: ScrollRect / Viewport / Grid (given back), Scrollbar, and the hidden
	/// message for an empty list.</summary>
	private static GameObject Scroll(Transform parent, string name, out Transform grid)
	{
		// The Scrollbar and NoItemMessage names are looked up with transform.Find by the list
		// components, so renaming them here breaks those lookups.
		GameObject scroll = Make.Ui(name, parent);
		scroll.Add<ScrollRect>();
		grid = Make.Ui("Grid", Make.Ui("Viewport", scroll.transform).transform).transform;
		Make.Ui("Scrollbar", scroll.transform);
		Make.Ui("NoItemMessage", scroll.transform, false);
		return scroll;
	}

	private static GameObject Btn(Transform parent, string name, bool active = true)
	{
		GameObject go = Make.Button(parent, name).gameObject;
		go.SetActive(active);
		return go;
	}

	private static View Victory(Transform m)
	{
		VictoryView v = View<VictoryView>(m);
		Transform ui = CanvasAt(v.transform);
		v.title = Make.Text(ui, "title");
		v.score = Make.Text(ui, "score");
		// Exactly three star objects, in order.
		v.stars = new[] { Make.Image(ui, "star1").gameObject, Make.Image(ui, "star2").gameObject, Make.Image(ui, "star3").gameObject };
		Transform grid;
		GameObject scroll = Scroll(Make.Ui("Ranking", ui).transform, "ScrollView", out grid);
		v.rankingScrollview = scroll.Add<VictoryRankingScrollview>(r =>
		{
			r.grid = grid;
			// Find looks only at the scroll object's direct children, which is where Scroll puts
			// them.
			r.scrollBar = scroll.transform.Find("Scrollbar");
			r.NoItemMessage = scroll.transform.Find("NoItemMessage").gameObject;
			r.RowXMargin = 10;
		});
		return v;
	}

	/// <summary>The menu button folds five buttons out above it; the settings button opens sound and
	/// music beside it.</summary>
	private static View Home(Transform m)
	{
		HomeView h = View<HomeView>(m);
		Transform t = h.transform;
		h.btnPlay = NguiButton(t, "btnPlay", "btn_play", 0, -200);
		h.btnContinue = NguiButton(t, "btnContinue", "btn_continue", 0, -320, false);
		h.btnNewGame = NguiButton(t, "btnNewGame", "btn_newgame", 0, -440, false);
		h.btnFB = NguiButton(t, "btnFB", "btn_login_fb_1", 240, -560);
		h.btnMenu = NguiButton(t, "btnMenu", "btn_menu", -300, -560);
		// The anchor pins the menu button to the bottom-left corner.
		h.btnMenu.Add<CustomAnchor>(a => a.side = CustomAnchor.Side.BottomLeft);
		GameObject[] fold = new GameObject[5];
		string[] names = { "btnMoregame", "btnSetting", "btnHowtoplay", "btnShop", "btnRanking" };
		for (int i = 0; i < 5; i++)
		{
			// Substring(3) drops "btn" to get the sprite name. For example, i = 0 gives
			// "btnMoregame" with sprite "moregame" and target (-300, -440), and i = 4 gives
			// "btnRanking" with target (-300, 40). All five start on the menu button at (-300,
			// -560), 120 apart when folded out.
			fold[i] = Movable(NguiButton(t, names[i], names[i].Substring(3).ToLower(), -300, -560), new Vector3(-300, -440 + 120 * i), true).gameObject;
		}
		h.btnMoregame = fold[0];
		h.btnSetting = fold[1];
		h.btnHowtoplay = fold[2];
		h.btnShop = fold[3];
		h.btnRanking = fold[4];
		h.bgSettings = At(Make.Go("bgSettings", t, false), -120, -320);
		h.bgSettings.Add<UISprite>(s => s.spriteName = "bg_settings");
		// Sound and music start at (-300, -320), which is btnSetting's folded-out target, and move
		// right to x -180 and -60 over the hidden bgSettings row.
		h.btnSound = Movable(NguiButton(t, "btnSound", "sound_on", -300, -320), new Vector3(-180, -320)).gameObject;
		h.btnMusic = Movable(NguiButton(t, "btnMusic", "music_on", -300, -320), new Vector3(-60, -320)).gameObject;
		return h;
	}

	private static View Over(Transform m)
	{
		// The three labels are left at the view's origin with no text.
		GameOver g = View<GameOver>(m);
		Transform t = g.transform;
		g.ScoreLabel = Make.Label(t, "ScoreLabel");
		g.BestLabel = Make.Label(t, "BestLabel");
		g.CountLabel = Make.Label(t, "CountLabel");
		g.btnFreeAds = NguiButton(t, "btnFreeAds", "btn_free_ads", 0, -200);
		g.btnInviteFriends = NguiButton(t, "btnInviteFriends", "btn_invite", 0, -320);
		g.btnRefill = NguiButton(t, "btnRefill", "btn_refill", 0, -440);
		return g;
	}

	/// <summary>The level editor: NGUI inputs, the six region colours, the show-fill switch and the
	/// tile pool (the board).</summary>
	private static View Editor(Transform m)
	{
		ConfigView c = View<ConfigView>(m);
		Transform t = c.transform;
		// 600 / 100 leaves room for six cells on a side, matching boardSizeInput's starting value
		// of 6.
		c.WHScreen = new Vector2(600, 600);
		c.WHTitle = new Vector2(100, 100);
		// The handler is given as a method name string rather than a delegate, so the compiler
		// does not check it against ConfigView.
		c.boardSizeInput = Input(t, "boardSizeInput", "6", c, "OnChangeBoardSize");
		c.levelInput = Input(t, "levelInput", "1", c, "OnChangeLevelInput");
		c.moveInput = Input(t, "moveInput", "10", c, "OnChangeMoveInput");
		c.move3StarInput = Input(t, "move3StarInput", "10", c, "OnChangeMove3StarInput");
		c.move2StarInput = Input(t, "move2StarInput", "10", c, "OnChangeMove2StarInput");
		c.checkSetting = Make.Go("checkSetting", t, false).Add<UISprite>(s => s.spriteName = "check");
		c.uniqueManager = Make.Go("Uniques", t).Add<UniqueConfigManager>();
		// k runs 1 to 6 as enum values. For example, (UniqueType)1 names the object, its sprite
		// and its UniqueConfig type, and each one gets a hidden "selected" child.
		for (int k = 1; k <= 6; k++)
		{
			UniqueType type = (UniqueType)k;
			GameObject u = Make.Go(type.ToString(), c.uniqueManager.transform);
			Make.Go("selected", u.transform, false).Add<UISprite>(s => s.spriteName = "selected");
			u.Add<UISprite>(s => s.spriteName = type.ToString());
			u.Add<UniqueConfig>(x => x.uniqueType = type);
		}
		// (-300, -300) is minus half of the 600 × 600 WHScreen; the pool is named configPool.
		At(Make.Go("Board", t), -300, -300).Add<SpawnPool>(p => p.poolName = "configPool");
		return c;
	}

	private static UIInput Input(Transform parent, string name, string value, MonoBehaviour target, string onChange)
	{
		GameObject go = Make.Go(name, parent);
		go.Add<Typing>(x =>
		{
			x.target = target;
			x.onChange = onChange;
		});
		return go.Add<UIInput>(i => i.value = value);
	}

	private static View Shop(Transform m)
	{
		ShopView s = View<ShopView>(m);
		Transform rows;
		GameObject scroll = Scroll(Make.Ui("Frame", Panel(s)).transform, "ScrollView", out rows);
		scroll.Add<ShopScrollView>(x =>
		{
			x.contentContainer = rows;
			x.scrollbar = scroll.transform.Find("Scrollbar");
		});
		// Each row's caption is written straight into the view's field; the Restore caption is
		// discarded.
		s.btnRemoveAds = ShopRow(rows, "RemoveAds", out s.txtRemoveAds);
		s.btnPremium = ShopRow(rows, "Premium", out s.txtUnlockAllPacks);
		Text none;
		s.btnRestore = ShopRow(rows, "Restore", out none);
		return s;
	}

	private static GameObject ShopRow(Transform rows, string name, out Text caption)
	{
		GameObject row = Make.Ui(name, rows);
		row.Add<Image>();
		row.Add<ShopRowDataListener>();
		// The row holds a button named "btn" plus the row name, and inside it the caption named
		// "txt" plus the row name, e.g. btnRemoveAds and txtRemoveAds.
		GameObject button = Btn(row.transform, "btn" + name);
		caption = Make.Text(button.transform, "txt" + name);
		return button;
	}

	private static View Ranking(Transform m)
	{
		RankingView r = View<RankingView>(m);
		Transform panel = Panel(r);
		// Two separate lists under one panel, told apart by the allTimeRanking flag.
		r.allTimeScrollView = Leaderboard(panel, "AllTime", true);
		r.dailyScrollView = Leaderboard(panel, "Daily", false);
		r.btnNext = Btn(panel, "btnNext", false);
		return r;
	}

	private static LeaderBoardScrollView Leaderboard(Transform panel, string name, bool allTime)
	{
		Transform grid;
		GameObject scroll = Scroll(Make.Ui(name, panel).transform, "ScrollView", out grid);
		return scroll.Add<LeaderBoardScrollView>(x =>
		{
			x.grid = grid;
			x.scrollBar = scroll.transform.Find("Scrollbar");
			x.NoItemMessage = scroll.transform.Find("NoItemMessage").gameObject;
			x.allTimeRanking = allTime;
		});
	}

	private static View Invite(Transform m)
	{
		InviteFriendView v = View<InviteFriendView>(m);
		Transform panel = Panel(v);
		v.btnSelectAll = Make.Image(panel, "btnSelectAll");
		// The checkmark starts hidden; its sprite comes from "Invite/checkmark".
		Make.Ui("checkmark", v.btnSelectAll.transform, false).Add<Image>().sprite = Art("Invite/checkmark");
		Transform grid;
		GameObject scroll = Scroll(panel, "ScrollView", out grid);
		v.scrollView = scroll.Add<InviteFriendScrollView>(x =>
		{
			x.grid = grid;
			x.scrollBar = scroll.transform.Find("Scrollbar");
			x.NoItemMessage = scroll.transform.Find("NoItemMessage").gameObject;
			// The search field is a child of the panel, not of the scroll list, and Typing calls
			// ReloadSearchingFriendList on the scroll view by name.
			GameObject search = Make.Ui("searchField", panel);
			search.Add<Typing>(y =>
			{
				y.target = x;
				y.onChange = "ReloadSearchingFriendList";
			});
			x.searchField = search.Add<InputField>();
		});
		return v;
	}

	private static View Tutorial(Transform m)
	{
		TutorialView v = View<TutorialView>(m);
		Transform panel = Panel(v);
		Transform pages;
		GameObject scroll = Scroll(panel, "ScrollView", out pages);
		// The three pages are added before TutorialScrollView, so the container already holds them
		// when that component is added.
		for (int i = 1; i <= 3; i++)
		{
			Make.Image(pages, "page" + i);
		}
		scroll.Add<TutorialScrollView>(x =>
		{
			x.contentContainer = pages;
			x.btnPrevious = Btn(panel, "btnPrevious");
			x.btnNext = Btn(panel, "btnNext");
			x.btnPlay = Btn(panel, "btnPlay", false);
		});
		return v;
	}

	/// <summary>The pack list (one LevelPackageControl per pack, each with its own level-grid slot
	/// that nothing in the code opens) and the level map: ten pages of twenty levels, the last two
	/// for Classic only, the first three loaded up front.</summary>
	private static View Packages(Transform m)
	{
		LevelPackageView v = View<LevelPackageView>(m);
		Transform panel = Panel(v);
		v.txtAllStars = Make.Text(panel, "txtAllStars");
		Transform packs, pages;
		GameObject list = Scroll(panel, "Packs", out packs);
		list.Add<LevelPackagesScrollView>(x =>
		{
			x.contentContainer = packs;
			x.scrollbar = list.transform.Find("Scrollbar");
			// Each pack row is paged by 220 units.
			x.pageHeight = 220;
		});
		GameObject map = Scroll(panel, "LevelMap", out pages);
		// One HideButton under the level map is shared by every pack.
		GameObject hide = Make.Ui("HideButton", map.transform);
		hide.Add<PackageHideButton>();
		foreach (GameMechanic mechanic in Packs)
		{
			GameObject pack = Make.Ui("pack_" + mechanic, packs);
			pack.Add<Image>();
			pack.Add<LevelPackageControl>(c =>
			{
				c.mechanic = mechanic;
				c.levelText = Make.Text(pack.transform, "levelText");
				// Each pack's level grid starts hidden at 680 × 720.
				c.contentScrollView = Make.Ui("Levels", pack.transform, false);
				c.contentScrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(680, 720);
				c.hideBtn = hide;
			});
		}
		PageIndicator dots = Make.Ui("PageIndicator", panel).Add<PageIndicator>(p =>
		{
			p.normalColor = Color.gray;
			p.activeColor = Color.white;
		});
		// Loaded once and shared by all ten pages, so the LevelItem prefab must be registered
		// before Views runs.
		GameObject prefab = Resources.Load<GameObject>("Prefabs/GUI/View/LevelItem");
		for (int i = 0; i < 10; i++)
		{
			// Twenty levels a page: page 1 starts at level 1 and page 10 (i = 9) at level 181.
			int first = 1 + 20 * i;
			// Only pages 1 to 3 start active.
			GameObject page = Make.Ui("page" + (i + 1), pages, i < 3);
			Make.Image(page.transform, "Background");
			page.Add<LevelPage>(p =>
			{
				p.marginX = 20;
				p.marginY = 20;
				p.paddingX = 170;
				p.paddingY = 130;
				p.levelItemWidth = 150;
				p.levelItemHeight = 120;
				p.levelItemPrefab = prefab;
				p.startLevel = first;
				p.levelNum = 20;
			});
			// One dot per page, ten in all, each a Background-less Image named "dot".
			Make.Image(Make.Ui("dot" + (i + 1), dots.transform).transform, "dot");
		}
		map.Add<LevelScrollView>(x =>
		{
			x.contentContainer = pages;
			x.pageIndicator = dots;
			// The level map is given the pack grid's transform, not the pack scroll list.
			x.packScrollview = packs;
			x.btnPrevious = Btn(panel, "btnPrevious");
			x.btnNext = Btn(panel, "btnNext");
			x.btnPlay = Btn(panel, "btnPlay", false);
		});
		return v;
	}

	private static View OutOfStar(Transform m)
	{
		OutOfStarView v = View<OutOfStarView>(m);
		Transform ui = CanvasAt(v.transform);
		v.title = Make.Text(ui, "title");
		v.gameoverMsg = Make.Text(ui, "gameoverMsg");
		return v;
	}

	private static View Languages(Transform m)
	{
		ChangeLanguageView v = View<ChangeLanguageView>(m);
		Transform grid;
		// Only the grid is set; the Scrollbar and NoItemMessage children stay unreferenced.
		Scroll(Panel(v), "ScrollView", out grid).Add<ChangeLanguageViewScrollView>(x => x.grid = grid);
		return v;
	}

	/// <summary>Two hidden rankings, each an icon and (child 1) the number of places risen.</summary>
	private static View LevelUp(Transform m)
	{
		LevelUpCongratsView v = View<LevelUpCongratsView>(m);
		Transform ui = CanvasAt(v.transform);
		v.AllTimeRanking = Make.Ui("AllTimeRanking", ui, false);
		v.DailyRanking = Make.Ui("DailyRanking", ui, false);
		foreach (GameObject ranking in new[] { v.AllTimeRanking, v.DailyRanking })
		{
			// The icon is added first, so the places text lands at child 1.
			Make.Image(ranking.transform, "icon");
			Make.Text(ranking.transform, "places");
		}
		return v;
	}
}

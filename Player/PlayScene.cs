/*
 * Builds the Play scene's object tree in code and registers the prefabs that play later loads by
 * path. Build creates each part as a scene root or a child of one, and fills component fields
 * inside the setup callback that Make.Add runs right after the component is added. The board, the
 * candy bar, the default character and the LevelUI canvas are finally handed to GameManager and
 * ExperienceManager. Prefabs makes parentless roots and registers each under a "Prefabs/..." path,
 * with Supports and Piece building the mode helpers. Picture, Place, Art and Sound are the shared
 * builders, and they load sprites and clips from fixed Resources folders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "Play" scene, made afresh with each load: the level's managers, the board, the candy bar,
/// the characters and the in-level menu; and the prefabs that play instantiates.
/// Layout: 100 pixels to the unit; the main camera shows 720 × 1280 pixels (7.2 × 12.8 units).
/// A cell is 110 pixels, so a 6 × 6 board is 6.6 units wide; the board is centred at y -0.6, the
/// characters stand above it (y 3.4 under GameManager) and the candy bar sits below it (y -4.8).
/// </summary>
public static class PlayScene
{
	/// <summary>
	/// Cell size in pixels. Divided by 100 it gives 1.1 units, the collider size used for bar
	/// items, the board cell prefab, the magic globe and the magic bubble.
	/// </summary>
	private const float Cell = 110f;

	public static void Build()
	{
		HomeScene.Cameras();
		// A parentless root, so the background is not moved by the board's offset; GameManager
		// receives it as mainbgRender.
		SpriteRenderer background = Picture(null, "Background", "main_bg");

		GameObject boardGo = Make.Go("Board");
		boardGo.transform.localPosition = new Vector3(0, -0.6f, 0);
		Board board = boardGo.Add<Board>(b =>
		{
			// WHScreen matches the camera's 720 × 1280 pixel view, and WHTitle sets each cell to
			// 110 × 110 pixels.
			b.WHScreen = new Vector2(720, 1280);
			b.WHTitle = new Vector2(Cell, Cell);
			// The board background is a child of Board, so it shares the board's -0.6 offset;
			// Board keeps its transform rather than the renderer.
			b.boardBackground = Picture(boardGo.transform, "BoardBackground", "board_bg").transform;
		});
		// The TileManager reference is set after Add returns, so it is still unset while the Board
		// setup callback runs.
		board.tileManager = Make.Go("TileManager", boardGo.transform).Add<TileManager>();

		GameObject barGo = Make.Go("ControlBar");
		barGo.transform.localPosition = new Vector3(0, -6f, 0);
		barGo.Add<ControlBarManager>(b =>
		{
			b.itemMargin = 1.2f;
			// The bar manager gets all six candies by field, but only Japan, Persian and Mayan
			// start active.
			b.JapanItem = BarItem(barGo.transform, CiviType.Japan, true);
			b.PersianItem = BarItem(barGo.transform, CiviType.Persian, true);
			b.MayanItem = BarItem(barGo.transform, CiviType.Mayan, true);
			b.EgyptianItem = BarItem(barGo.transform, CiviType.Egyptian, false);
			b.RomanItem = BarItem(barGo.transform, CiviType.Roman, false);
			b.ChinaItem = BarItem(barGo.transform, CiviType.China, false);
		});

		// A separate root, passed to GameManager as charAnims.
		CharacterAnimManager charAnims = Make.Go("CharacterAnimManager").Add<CharacterAnimManager>();
		GameObject gmGo = Make.Go("GameManager");
		// The default character (Classic, and modes whose level has no helper); its child 0 is
		// shown in MagicBubble mode.
		SkeletonAnimation witch = Make.Spine(gmGo.transform, "Witch", false);
		// The witch is built inactive, and its looping IDLE animation is set up front so it is
		// already in place whenever the witch is switched on.
		witch.AnimationName = "IDLE";
		witch.loop = true;
		// The broom is the witch's only child object (Spine adds components, not children), so it
		// is the child 0 named above; it starts hidden.
		Picture(witch.transform, "Broom", "witch_broom").gameObject.SetActive(false);
		GameObject rock = Picture(gmGo.transform, "BubbleRock", "bubble_rock").gameObject;
		rock.SetActive(false);

		GameObject ui = Make.Ui("LevelUI");
		ui.Add<Canvas>(c => c.worldCamera = Camera.main);
		((RectTransform)ui.transform).sizeDelta = new Vector2(720, 1280);
		Transform stars = Place(Make.Ui("Stars", ui.transform), 220, 590).transform;
		// Six images in two named rows that share x positions. For example, i = 0 gives Star1 at x
		// -60, shown, and i = 4 gives LostStar2 at x 0, hidden, so each star overlaps its lost
		// twin.
		for (int i = 0; i < 6; i++)
		{
			// Children 3 to 5 mark the lost stars.
			Place(Make.Image(stars, (i < 3 ? "Star" : "LostStar") + (i % 3 + 1)).gameObject, (i % 3 - 1) * 60, 0).SetActive(i < 3);
		}
		// Hidden at (150, 430) on the canvas; its one child is a Text named "Text".
		GameObject talk = Place(Make.Ui("TalkBubble", ui.transform, false), 150, 430);
		Make.Text(talk.transform, "Text");
		// GameManager is added last, so every part its callback assigns already exists; the menu
		// is built inside this callback.
		gmGo.Add<GameManager>(g =>
		{
			g.board = board;
			g.charAnims = charAnims;
			g.defaultCharacterAnim = witch;
			g.bubbleRock = rock;
			g.mainbgRender = background;
			// Place returns the GameObject, so GetComponent recovers the Text that Make.Text
			// created.
			g.levelText = Place(Make.Text(ui.transform, "Stage").gameObject, 0, 590).GetComponent<Text>();
			g.levelScore = Place(Make.Text(ui.transform, "Score", "0").gameObject, -220, 590).GetComponent<Text>();
			// ScoreIndicator and ExpScore stay at the canvas origin and start hidden.
			g.scoreIndicatorText = Make.Text(ui.transform, "ScoreIndicator");
			g.scoreIndicatorText.gameObject.SetActive(false);
			g.expScoreText = Make.Text(ui.transform, "ExpScore");
			g.expScoreText.gameObject.SetActive(false);
			g.starControl = stars;
			g.talkMesgBubble = talk;
			g.textEffect = Make.Ui("TextEffect", ui.transform, false);
			g.menuControl = Menu(ui.transform);
		});
		// ExperienceManager goes on the LevelUI root itself, after GameManager has been added.
		Experience(ui);
	}

	/// <summary>A candy of the bar: tapped to choose that candy.</summary>
	private static CharacterControl BarItem(Transform bar, CiviType type, bool active)
	{
		// The object name comes from the enum, e.g. CiviType.Japan gives "JapanItem".
		GameObject go = Make.Spine(bar, type + "Item", active).gameObject;
		go.Add<SpineAnimationManager>(m => m.allowChoose = true);
		// A 1.1 × 1.1 unit box, one cell, is what taps hit.
		Make.Touchable(go, Cell / 100, Cell / 100);
		return go.Add<CharacterControl>(c => c.foodType = type);
	}

	/// <summary>The in-level menu (menuControl): menu, back and tutorial buttons, and the sound and
	/// music buttons that slide out of their container.</summary>
	private static Transform Menu(Transform ui)
	{
		// At (-300, -590), near the lower-left corner of the 720 × 1280 canvas.
		GameObject menu = Place(Make.Ui("Menu", ui), -300, -590);
		menu.Add<InGameMenuManager>(m =>
		{
			m.soundOn = Art("sound_on");
			m.soundOff = Art("sound_off");
			m.musicOn = Art("music_on");
			m.musicOff = Art("music_off");
			m.btnMenu = Make.Button(menu.transform, "MenuButton").gameObject;
			m.btnBack = Make.Button(menu.transform, "BackButton").gameObject;
			m.btnTutorial = Make.Button(menu.transform, "TutorialButton").gameObject;
			m.btnContainerBG = Make.Image(menu.transform, "ButtonContainer").gameObject;
			// Targets of 100 and 200 above the container's origin put sound below music when they
			// slide out.
			m.btnSound = Slider(Make.Button(m.btnContainerBG.transform, "SoundButton").gameObject, 100);
			m.btnMusic = Slider(Make.Button(m.btnContainerBG.transform, "MusicButton").gameObject, 200);
		});
		return menu.transform;
	}

	private static GameObject Slider(GameObject button, float up)
	{
		// The target is only stored here. The button is returned so the call can sit inside the
		// field assignment.
		button.Add<MovableObject>(o => o.targetPosition = new Vector3(0, up, 0));
		return button;
	}

	/// <summary>The experience bar: level number, bar and top marker, level-up text and animations.</summary>
	private static void Experience(GameObject ui)
	{
		// At x 320 on a canvas whose half-width is 360, i.e. near its right edge.
		GameObject expUi = Place(Make.Ui("ExpUI", ui.transform), 320, 0);
		// The manager sits on the LevelUI root, not on ExpUI, and ExpUI is passed to it as a
		// field.
		ui.Add<ExperienceManager>(e =>
		{
			e.ExpUI = expUi;
			e.levelText = Place(Make.Text(expUi.transform, "ExpLevel", "0").gameObject, 0, -40).GetComponent<Text>();
			e.levelUpText = Make.Text(expUi.transform, "LevelUpText");
			e.topBar = Make.Image(expUi.transform, "TopBar");
			e.topBar.rectTransform.anchoredPosition = new Vector2(0, 15);
			e.expBar = Make.Image(expUi.transform, "ExpBar").rectTransform;
			// The y scale starts at whatever startBarScale holds once the component is added,
			// since this callback runs after AddComponent.
			e.expBar.localScale = new Vector3(1, e.startBarScale, 1);
			// ExpBubbles is a child of the bar, so the bar's y scale applies to it too.
			e.expBubbles = Make.Image(e.expBar, "ExpBubbles").rectTransform;
			e.levelupAnim = Make.Spine(expUi.transform, "LevelUpAnim");
			e.updateExpAnim = Make.Spine(expUi.transform, "UpdateExpAnim");
		});
	}

	public static void Prefabs()
	{
		foreach (CiviType type in new[] { CiviType.Japan, CiviType.Persian, CiviType.Mayan, CiviType.Egyptian, CiviType.Roman, CiviType.China })
		{
			GameObject candy = Make.Spine(null, type.ToString()).gameObject;
			// The component type is found by the enum's name in Civilization's assembly. Each
			// CiviType therefore needs a class of exactly that name deriving from Civilization, or
			// the cast fails.
			Civilization c = (Civilization)candy.AddComponent(typeof(Civilization).Assembly.GetType(type.ToString()));
			c.foodType = type;
			c.typeTile = TileType.Civilization;
			c.matchedEffect = Make.Spine(candy.transform, "MatchedEffect", false).gameObject;
			candy.Add<SpineAnimationManager>();
			// Sorting order 10, below the 100 given to the text prefabs further down.
			candy.Add<AddSortingLayer>(a => a.sortingOrder = 10);
			Make.Prefab("Prefabs/Civilization/Spine/" + type, candy);
		}

		// The board cell prefab has no sprite here; it has a one-cell collider, a ResultTile and a
		// DisappearEffect child.
		GameObject cell = Make.Go("BgFixConfig1");
		cell.Add<SpriteRenderer>();
		Make.Touchable(cell, Cell / 100, Cell / 100);
		cell.Add<ResultTile>(r => r.disappearEffect = Make.Spine(cell.transform, "DisappearEffect").gameObject);
		Make.Prefab("Prefabs/Other/BgFixConfig1", cell);

		Supports();

		// Passing null as the type makes Piece mark these as obstacles and skip the Support field.
		OldWitch oldWitch = Piece<OldWitch>(null);
		oldWitch.type = ObstacleType.OldWitch;
		oldWitch.showBubbleSound = Sound("show_bubble");
		Make.Prefab("Prefabs/Obstacle/OldWitch", oldWitch.gameObject);
		OldWomanWitch oldWoman = Piece<OldWomanWitch>(null);
		oldWoman.type = ObstacleType.OldWomanWitch;
		Make.Prefab("Prefabs/Obstacle/OldWomanWitch", oldWoman.gameObject);

		// Every mechanic except None and RandomMode gets a background prefab. For example, Classic
		// registers "Prefabs/MechanicBG/Classic_bg", drawn with the sprite
		// "NewTexture/Classic_bg".
		foreach (GameMechanic m in Enum.GetValues(typeof(GameMechanic)))
		{
			if (m != GameMechanic.None && m != GameMechanic.RandomMode)
			{
				Make.Prefab("Prefabs/MechanicBG/" + m + "_bg", Picture(null, m + "_bg", m + "_bg").gameObject);
			}
		}
		foreach (string effect in new[] { "EffectDragFail", "CompleteFood2", "StarEffect" })
		{
			SpriteRenderer r = Picture(null, effect, effect);
			r.gameObject.Add<AutoDestroy>();
			Make.Prefab("Prefabs/Effect/" + effect, r.gameObject);
		}
		// The sprite name equals the prefab name; "treasure-found" has no "text_" prefix, so its
		// path is "Prefabs/Effect/treasure-found".
		foreach (string text in new[] { "text_genius", "text_fantastic", "text_super", "text_nice", "text_portal-cleared", "text_pet-fed",
			"text_bubble-cleared", "treasure-found", "text_magic-globe-cleared", "text_frezze-candy-reveal", "text_candy-found", "text_wrong-bubble" })
		{
			SpriteRenderer r = Picture(null, text, text);
			r.gameObject.Add<AddSortingLayer>(a => a.sortingOrder = 100);
			Make.Prefab("Prefabs/Effect/" + text, r.gameObject);
		}
	}

	/// <summary>The helpers of the modes (Prefabs/Support/...).</summary>
	private static void Supports()
	{
		// Built without Spine (spine false), so the portal is drawn by a sprite and an Animator
		// instead.
		Portal portal = Piece<Portal>(SupportType.Portal, false);
		portal.gameObject.Add<SpriteRenderer>(r => r.sprite = Art("portal"));
		portal.gameObject.Add<Animator>();
		Make.Prefab("Prefabs/Support/Portal", portal.gameObject);

		// The registered paths "sSuperPortal" and here "sIceSupport" differ from the class names;
		// loads must use the path as written.
		Make.Prefab("Prefabs/Support/sSuperPortal", Piece<SuperPortal>(SupportType.SupperPortal).gameObject);

		MagicGlobe globe = Piece<MagicGlobe>(SupportType.Flag);
		globe.appearAnim = Make.Spine(globe.transform, "AppearEffect");
		// Picture with null art gives renderers that have no sprite yet.
		globe.tileTypeRenderer = Picture(globe.transform, "CandyIcon", null);
		globe.distanceRenderer = Picture(globe.transform, "Distance", null);
		Make.Touchable(globe.gameObject, Cell / 100, Cell / 100);
		Make.Prefab("Prefabs/Support/MagicGlobe", globe.gameObject);

		SweetToothSupport pet = Piece<SweetToothSupport>(SupportType.Tacke);
		pet.candyBubble = Make.Go("CandyBubble", pet.transform);
		pet.candyBubble.Add<TackeBubble>(b => b.tileTypeRenderer = Picture(pet.candyBubble.transform, "CandyIcon", null));
		// A parentless object held by the pet's field rather than registered at a path;
		// Engine.MarkAsset is called on it, as TestScene does for its own prefab objects.
		pet.hightLightPrefab = Picture(null, "Highlight", "highlight").gameObject;
		Engine.MarkAsset(pet.hightLightPrefab);
		pet.eatingSound = Sound("eating");
		pet.showBubbleSound = Sound("show_bubble");
		Make.Prefab("Prefabs/Support/SweetToothSupport", pet.gameObject);

		MagicBubble bubble = Piece<MagicBubble>(SupportType.MagicBubble);
		bubble.tileTypeRenderer = Picture(bubble.transform, "CandyIcon", null);
		// Starts as an empty list rather than null.
		bubble.dependents = new List<MagicBubble>();
		bubble.rightSound = Sound("bubble_right");
		bubble.wrongSound = Sound("bubble_wrong");
		Make.Touchable(bubble.gameObject, Cell / 100, Cell / 100);
		Make.Prefab("Prefabs/Support/MagicBubble", bubble.gameObject);

		PirateWitch pirate = Piece<PirateWitch>(SupportType.PirateWitch);
		pirate.hintBubble = Make.Go("HintBubble", pirate.transform).transform;
		for (int i = 0; i < 6; i++)
		{
			// A 3 × 2 grid of slots; each slot knows the cell it shows.
			Picture(pirate.hintBubble, "Hint" + i, null).gameObject.Add<Tile>(t => t.typeTile = TileType.None);
		}
		pirate.treasureObject = Picture(pirate.transform, "Treasure", "treasure").gameObject;
		pirate.showBubbleSound = Sound("show_bubble");
		pirate.treauseFoundSound = Sound("treasure_found");
		Make.Prefab("Prefabs/Support/PirateWitch", pirate.gameObject);
		Make.Prefab("Prefabs/Support/treasureEffect", Picture(null, "treasureEffect", "treasure_effect").gameObject);

		foreach (SupportType type in new[] { SupportType.SlotWheel2, SupportType.SlotWheel3 })
		{
			SlotWheel wheel = Piece<SlotWheel>(type);
			wheel.slotCandies = Make.Go("SlotCandies", wheel.transform).transform;
			wheel.correctMarks = Make.Go("CorrectMarks", wheel.transform).transform;
			// Two or three of each: for example, SlotWheel2 gets Slot0 and Slot1 plus Mark0 and
			// Mark1, all hidden. Both wheels get both sounds.
			for (int i = 0; i < (type == SupportType.SlotWheel2 ? 2 : 3); i++)
			{
				Picture(wheel.slotCandies, "Slot" + i, null).gameObject.SetActive(false);
				Picture(wheel.correctMarks, "Mark" + i, "slot_correct").gameObject.SetActive(false);
			}
			wheel.slotWheel2Sound = Sound("slot_wheel2");
			wheel.slotWheel3Sound = Sound("slot_wheel3");
			Make.Prefab("Prefabs/Support/" + type, wheel.gameObject);
		}

		IceSupport ice = Piece<IceSupport>(SupportType.IceSupport);
		ice.numberSprite = Picture(ice.transform, "Number", null);
		ice.underLayerAnim = Make.Spine(ice.transform, "UnderLayer");
		Make.Prefab("Prefabs/Support/sIceSupport", ice.gameObject);
	}

	/// <summary>A helper's root: its class, and a Spine character unless it is drawn otherwise.</summary>
	private static T Piece<T>(SupportType? type, bool spine = true) where T : Tile
	{
		GameObject go = spine ? Make.Spine(null, typeof(T).Name).gameObject : Make.Go(typeof(T).Name);
		T piece = go.Add<T>();
		// A null type marks an obstacle. With a type given, T must derive from Support, because
		// otherwise the as-cast below yields null and the assignment throws.
		piece.typeTile = type == null ? TileType.Obstacle : TileType.Support;
		if (type != null)
		{
			(piece as Support).type = type.Value;
		}
		return piece;
	}

	private static SpriteRenderer Picture(Transform parent, string name, string art)
	{
		// A null art name skips the Resources lookup and leaves the sprite empty.
		return Make.Go(name, parent).Add<SpriteRenderer>(r => r.sprite = art == null ? null : Art(art));
	}

	/// <summary>
	/// The cast requires a RectTransform, i.e. an object made by Make.Ui; a plain Make.Go object
	/// would throw here.
	/// </summary>
	private static GameObject Place(GameObject ui, float x, float y)
	{
		((RectTransform)ui.transform).anchoredPosition = new Vector2(x, y);
		return ui;
	}

	private static Sprite Art(string name)
	{
		// Sprites come from the "NewTexture" Resources folder and clips from "Sounds", so names
		// above are relative to those folders.
		return Resources.Load<Sprite>("NewTexture/" + name);
	}

	private static AudioClip Sound(string name)
	{
		return Resources.Load<AudioClip>("Sounds/" + name);
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's interface as the editor held it: the views under the ViewManager (Views.cs), the
/// dialogs under the DialogManager (Dialogs.cs), the legacy in-level HUD, and the prefabs of rows
/// and items that the views instantiate. Buttons wired in the editor are the screens' public
/// handlers, which `press` calls; only the buttons that the code itself reads are built.
/// </summary>
public static partial class Interface
{
	/// <summary>The NGUI HUD of a level that GUIManager.inGameUI points at; MainUI hides it at home.</summary>
	public static InGame InGameHud(Transform parent)
	{
		GameObject hud = Make.Ui("InGameUI", parent);
		return hud.Add<InGame>(g =>
		{
			Transform t = hud.transform;
			g.ScoreBoard = Movable(At(Make.Go("ScoreBoard", t), -250, 560), new Vector3(-250, 460)).gameObject;
			g.LifeBoard = Movable(At(Make.Go("LifeBoard", t), 250, 560), new Vector3(250, 460)).gameObject;
			g.coin = Make.Go("Coin", g.ScoreBoard.transform).transform;
			g.coinLabel = Make.Label(g.ScoreBoard.transform, "coinLabel", "0");
			g.coinLabel.gameObject.Add<TweenPosition>(tw =>
			{
				tw.to = new Vector3(0, 8);
				tw.duration = 0.2f;
				tw.enabled = false;
			});
			g.moveLabel = Make.Label(g.LifeBoard.transform, "moveLabel");
			g.levelLabel = Make.Label(t, "levelLabel");
			// The control button (OnControlButtonClick) folds out sound, music and quit above it.
			At(Make.Go("btnControl", t), 300, -560);
			g.soundButton = Movable(NguiButton(t, "btnSound", "sound_on", 300, -560), new Vector3(300, -440)).GetComponent<UIButton>();
			g.musicButton = Movable(NguiButton(t, "btnMusic", "music_on", 300, -560), new Vector3(300, -320)).GetComponent<UIButton>();
			g.pauseButton = Movable(NguiButton(t, "btnPause", "btn_quit", 300, -560), new Vector3(300, -200)).gameObject;
		});
	}

	/// <summary>The prefabs that the views load by path (Resources.Load).</summary>
	public static void Prefabs()
	{
		// A level button of the map (LevelPage, LevelPackagesScrollView).
		GameObject level = Make.Prefab("Prefabs/GUI/View/LevelItem", Make.Ui("LevelItem"));
		level.Add<Image>();
		level.Add<Button>();
		level.Add<MapLevelItem>(m =>
		{
			m.levelText = Make.Text(level.transform, "levelText");
			m.star1 = Make.Image(level.transform, "star1");
			m.star2 = Make.Image(level.transform, "star2");
			m.star3 = Make.Image(level.transform, "star3");
			m.activeStarSpite = Art("Map/star_on");
			m.inactiveStarSprite = Art("Map/star_off");
			m.activeLevelSprite = Art("Map/level_open");
			m.inactiveLevelSprite = Art("Map/level_locked");
		});

		GameObject board = Row("leaderboard_row", "ld_highlight", "rank", "ld_cup", "avatar", "name", "score", "levelUpIcon", "levelDownIcon");
		board.Add<LeaderBoardDataListener>(l =>
		{
			l.allTimeSelectionBG = Art("Ranking/row_alltime_selected");
			l.dailySelectionBG = Art("Ranking/row_daily_selected");
			l.goldCup = Art("Ranking/cup_gold");
			l.silverCup = Art("Ranking/cup_silver");
			l.copperCup = Art("Ranking/cup_copper");
		});

		Row("victory_ranking_row", "vic_avatar", "vic_avatar_border", "vic_score").Add<VictoryRankingDataListener>();

		GameObject friend = Row("invite_friend_row", "if_avatar", "if_avatarBorder", "if_name", "if_checked");
		Make.Image(friend.transform.Find("if_checked"), "checkmark").sprite = Art("Invite/checkmark");
		friend.Add<InviteFriendDataListener>();

		GameObject language = Row("language_row", "countryFlag", "languageName");
		Make.Ui("languageChecked", language.transform, false).Add<Image>();
		language.Add<ChangeLanguageViewDataListener>(l =>
		{
			l.rowBackgroundNormal = Art("ChangeLanguage/row_normal");
			l.rowBackgroundSelected = Art("ChangeLanguage/row_selected");
		});

		// The legacy NGUI episode chooser's item (LevelManager).
		GameObject episode = Make.Prefab("Prefabs/GUI/Other/EpisodeItem", Make.Go("EpisodeItem"));
		episode.Add<EpisodeItem>(e =>
		{
			e.name = Make.Label(episode.transform, "name");
			e.description = Make.Label(episode.transform, "description");
		});

		// A cell of the level editor's board (ConfigView).
		GameObject tile = Make.Prefab("Prefabs/Config/Tile", Make.Go("Tile"));
		tile.Add<UISprite>();
		tile.Add<ConfigTile>(c =>
		{
			c.background = tile.GetComponent<UISprite>();
			c.character = Make.Go("character", tile.transform).Add<UISprite>();
			c.text = Make.Label(tile.transform, "value");
			c.check = Make.Go("check", tile.transform, false).Add<UISprite>(s => s.spriteName = "check");
		});
	}

	/// <summary>A row prefab of a list: an Image with a child per name, Texts where a name reads
	/// as text (name, score, rank), Images elsewhere.</summary>
	private static GameObject Row(string name, params string[] children)
	{
		GameObject row = Make.Prefab("Prefabs/GUI/View/" + name, Make.Ui(name));
		row.Add<Image>();
		foreach (string child in children)
		{
			if (child.EndsWith("name") || child.EndsWith("score") || child == "rank")
			{
				Make.Text(row.transform, child);
			}
			else
			{
				Make.Image(row.transform, child);
			}
		}
		return row;
	}

	/// <summary>A placeholder sprite under NewTexture/.</summary>
	private static Sprite Art(string path)
	{
		return Resources.Load<Sprite>("NewTexture/" + path);
	}

	/// <summary>An NGUI button: its sprite and the UIButton that names the sprite.</summary>
	private static GameObject NguiButton(Transform parent, string name, string sprite, float x, float y, bool active = true)
	{
		GameObject go = At(Make.Go(name, parent, active), x, y);
		go.Add<UISprite>();
		go.Add<UIButton>(b => b.normalSprite = sprite);
		return go;
	}

	private static GameObject At(GameObject go, float x, float y)
	{
		go.transform.localPosition = new Vector3(x, y);
		return go;
	}

	/// <summary>Slides between where it is put (taken at Start) and target (MovableObject).</summary>
	private static Transform Movable(GameObject go, Vector3 target, bool bouncing = false)
	{
		go.Add<MovableObject>(m =>
		{
			m.targetPosition = target;
			m.bouncing = bouncing;
		});
		return go.transform;
	}
}

/// <summary>
/// The player's typing into an NGUI UIInput or a uGUI InputField, then the change handler that the
/// scene wires to it (NGUI's On Change, uGUI's On Value Changed): `press &lt;input&gt; Type &lt;text&gt;`.
/// </summary>
public class Typing : MonoBehaviour
{
	public MonoBehaviour target;
	public string onChange;

	public void Type(string text)
	{
		UIInput input = GetComponent<UIInput>();
		if (input != null)
		{
			input.value = text;
		}
		else
		{
			GetComponent<InputField>().text = text;
		}
		if (target != null)
		{
			target.SendMessage(onChange);
		}
	}
}

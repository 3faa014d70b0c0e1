/*
 * Reads typed lines and turns each into an action on the running scene. Run feeds lines to Execute
 * until input ends or quit is set. Execute splits a line into words, dispatches on the first, and
 * then reports any exceptions that Engine.Exceptions gained during that command. Press and Tap
 * find their target through Resolve, which tries a component class name, then an object name, then
 * the end of a hierarchy path; both call Engine.Step only once something was invoked. Look writes
 * what is visible, section by section, and in the Play scene also the board. Output is flushed
 * after every command, so each answer is out before the next line is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The typed commands: look, press, tap, wait and quit. Each turns into what a player's touch or
/// the button wired in the scene would do, followed by the rest of that frame.
/// </summary>
public class Commands
{
	/// <summary>
	/// Every answer, usage message and error line goes to this writer; Execute flushes it at the
	/// end of each command.
	/// </summary>
	private readonly TextWriter output;

	/// <summary>
	/// Set by the quit command; Run checks it before reading each line, so setting it from outside
	/// also stops the loop after the current command.
	/// </summary>
	public bool quit;

	public Commands(TextWriter output)
	{
		this.output = output;
	}

	public void Run(TextReader input)
	{
		string line;
		// Stops at end of input, when ReadLine returns null, or once quit is set; after a quit no
		// further line is taken from the reader.
		while (!quit && (line = input.ReadLine()) != null)
		{
			Execute(line);
		}
	}

	public void Execute(string line)
	{
		List<string> words = Split(line);
		// Blank lines and lines whose first word starts with # do nothing at all, not even a
		// flush.
		if (words.Count == 0 || words[0].StartsWith("#"))
		{
			return;
		}
		// Remembers how many exceptions were recorded before the command, so only those added
		// while it ran are reported below and earlier ones are not repeated.
		int errors = Engine.Exceptions.Count;
		switch (words[0])
		{
		case "look":
			Look();
			break;
		case "press":
			if (words.Count < 3)
			{
				output.WriteLine("usage: press <object> <Method> [text]");
				break;
			}
			// The text is cut from the raw line rather than rebuilt from words, so inner quotes
			// and spacing survive; with press Field Type "hello world" the handler receives hello
			// world.
			Press(words[1], words[2], words.Count > 3 ? Rest(line, 3) : null);
			break;
		case "tap":
			if (words.Count < 2)
			{
				output.WriteLine("usage: tap <object>");
				break;
			}
			Tap(words[1]);
			break;
		case "wait":
			float seconds;
			// Parsing with the invariant culture makes 0.5 mean half a second whatever the
			// machine's locale; a missing or unparsable number prints usage and runs nothing.
			if (words.Count < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
			{
				output.WriteLine("usage: wait <seconds>");
				break;
			}
			Engine.Run(seconds);
			break;
		case "quit":
			quit = true;
			break;
		default:
			output.WriteLine("unknown command '" + words[0] + "' (look, press, tap, wait, quit)");
			break;
		}
		// Each new exception gets one line with only its type name and message.
		for (int i = errors; i < Engine.Exceptions.Count; i++)
		{
			Exception e = Engine.Exceptions[i];
			output.WriteLine("! script error: " + e.GetType().Name + ": " + e.Message + " (see the log)");
		}
		output.Flush();
	}

	/// <summary>
	/// The line after its first n words as typed, so that a text may hold quotes (a page's JSON);
	/// quotes around the whole text are dropped.
	/// </summary>
	private static string Rest(string line, int n)
	{
		line = line.Trim();
		int i = 0;
		// Skips n words by the same quote rule as Split: a word runs to unquoted whitespace and
		// each quote toggles quoting. With press a "b c" and n = 2, the first pass stops after
		// press, the second after a, and i is left on the opening quote.
		for (int w = 0; w < n; w++)
		{
			for (bool quoted = false; i < line.Length && (quoted || !char.IsWhiteSpace(line[i])); i++)
			{
				quoted ^= line[i] == '"';
			}
			while (i < line.Length && char.IsWhiteSpace(line[i]))
			{
				i++;
			}
		}
		string rest = line.Substring(i);
		// Outer quotes are dropped only when the first quote's partner is the last character: "b
		// c" becomes b c, but "a" and "b" keeps all its quotes because its second quote is not at
		// the end.
		return rest.Length > 1 && rest[0] == '"' && rest.IndexOf('"', 1) == rest.Length - 1 ? rest.Substring(1, rest.Length - 2) : rest;
	}

	private static List<string> Split(string line)
	{
		List<string> words = new List<string>();
		StringBuilder word = null;
		bool quoted = false;
		foreach (char c in line.Trim())
		{
			// A quote toggles quoting and is itself dropped, but it still starts a word, so ""
			// yields one empty word instead of nothing.
			if (c == '"')
			{
				quoted = !quoted;
				word = word ?? new StringBuilder();
			}
			else if (char.IsWhiteSpace(c) && !quoted)
			{
				// Unquoted whitespace ends the current word; runs of spaces add nothing because
				// word is null between words.
				if (word != null)
				{
					words.Add(word.ToString());
				}
				word = null;
			}
			else
			{
				word = (word ?? new StringBuilder()).Append(c);
			}
		}
		// An unclosed quote runs to the end of the line, and the last word is still kept.
		if (word != null)
		{
			words.Add(word.ToString());
		}
		return words;
	}

	#region Finding objects

	/// <summary>
	/// Recurses to the parent first, so the path reads from the root down, e.g.
	/// GUI/ViewManager/Home for Home under ViewManager under GUI.
	/// </summary>
	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	private static IEnumerable<GameObject> ActiveObjects()
	{
		// FindObjectsOfType returns only active objects, and every GameObject has exactly one
		// Transform, so this lists each active object once.
		return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject);
	}

	/// <summary>
	/// An active object named by class (when one is active), by name, or by the end of its path.
	/// </summary>
	private GameObject Resolve(string what, out Component byClass)
	{
		byClass = null;
		// An @ anywhere after the first character selects the cell form; a name that begins with @
		// falls through to the class, name and path searches.
		int at = what.IndexOf('@');
		if (at > 0)
		{
			// One of several helpers of a class, named by the cell it stands on: MagicBubble@2,3.
			string[] xy = what.Substring(at + 1).Split(',');
			// Coordinates are compared as the integers' ToString text, so 2,3 matches but 02,3 or
			// 2, 3 does not, and a third part such as 2,3,4 never matches.
			Tile tile = UnityEngine.Object.FindObjectsOfType<Tile>().FirstOrDefault(t => t.GetType().Name == what.Substring(0, at)
				&& xy.Length == 2 && t.location.x.ToString() == xy[0] && t.location.y.ToString() == xy[1]);
			if (tile == null)
			{
				output.WriteLine("no active " + what.Substring(0, at) + " at " + what.Substring(at + 1));
			}
			return tile != null ? tile.gameObject : null;
		}
		// A class name counts only when its components sit on exactly one object; several
		// components of that class on that one object still count, and byClass is then the first
		// one found.
		List<Component> components = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
			.Where(c => c.GetType().Name == what).Cast<Component>().ToList();
		List<GameObject> found = components.Select(c => c.gameObject).Distinct().ToList();
		if (found.Count == 1)
		{
			byClass = components[0];
			return found[0];
		}
		// When a class name matches several objects, found keeps them and the name and path
		// searches are skipped, so that ambiguity is what gets reported.
		if (found.Count == 0)
		{
			found = ActiveObjects().Where(go => go.name == what).ToList();
		}
		if (found.Count == 0)
		{
			// A slash is put before both sides so the match ends at a path boundary: Panel/OK
			// matches GUI/Panel/OK but not GUI/MyPanel/OK.
			found = ActiveObjects().Where(go => ("/" + PathOf(go.transform)).EndsWith("/" + what)).ToList();
		}
		if (found.Count == 1)
		{
			return found[0];
		}
		if (found.Count == 0)
		{
			output.WriteLine("nothing active is named '" + what + "'");
		}
		else
		{
			output.WriteLine("several active objects answer to '" + what + "'; name one by its path:");
			// Only the first twelve paths are listed.
			foreach (GameObject go in found.Take(12))
			{
				output.WriteLine("  " + PathOf(go.transform));
			}
		}
		return null;
	}

	#endregion

	#region press and tap

	private void Press(string what, string methodName, string text)
	{
		Component byClass;
		GameObject target = Resolve(what, out byClass);
		if (target == null)
		{
			return;
		}
		// When the class name picked the object, only that component is searched; otherwise every
		// MonoBehaviour on the object is searched in GetComponents order, and the first matching
		// method wins.
		IEnumerable<Component> candidates = byClass != null ? new[] { byClass } : target.GetComponents<MonoBehaviour>().Cast<Component>();
		foreach (Component c in candidates)
		{
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(IsHandler))
			{
				ParameterInfo[] ps = m.GetParameters();
				// A method matches by name and by parameter count: given text it must take one
				// parameter, given none it must take none, so press X Close and press X Close 3
				// reach different overloads.
				if (m.Name != methodName || (ps.Length == 1) != (text != null))
				{
					continue;
				}
				object[] args;
				try
				{
					// A failed conversion ends the whole press at the first method matching by
					// name and count; later overloads with other parameter types are not tried.
					args = ps.Length == 0 ? new object[0] : new[] { Convert(text, ps[0].ParameterType) };
				}
				catch (Exception)
				{
					output.WriteLine("'" + text + "' is not a " + ps[0].ParameterType.Name + "; nothing was pressed");
					return;
				}
				try
				{
					// Reflection wraps what the handler throws in TargetInvocationException; the
					// inner exception goes to Engine.LogException, and the step below runs either
					// way.
					m.Invoke(c, args);
				}
				catch (TargetInvocationException e)
				{
					Engine.LogException(e.InnerException);
				}
				Engine.Step();
				return;
			}
		}
		// Reached only when nothing matched; lists the distinct handler names that the candidate
		// classes declare themselves, to show what can be pressed.
		IEnumerable<string> handlers = candidates.SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			.Where(IsHandler).Select(m => m.Name).Distinct();
		output.WriteLine(PathOf(target.transform) + " has no public " + methodName + (text != null ? " taking a value" : "()") + "; it has: " + string.Join(", ", handlers));
	}

	/// <summary>
	/// What a control of the scene could call: a public void method of the component's own class (not
	/// the engine's messaging, nor a property's accessor), with no parameter or one that typed text
	/// gives: a string, a number, a bool, an enum or a Vector2.
	/// </summary>
	private static bool IsHandler(MethodInfo m)
	{
		ParameterInfo[] ps = m.GetParameters();
		// IsAssignableFrom(typeof(MonoBehaviour)) is true for MonoBehaviour and each of its base
		// classes, so methods declared by them are excluded while those of game classes remain;
		// IsSpecialName drops property accessors and operators.
		if (m.ReturnType != typeof(void) || m.IsSpecialName || m.DeclaringType.IsAssignableFrom(typeof(MonoBehaviour)) || ps.Length > 1)
		{
			return false;
		}
		// A parameterless method is tested as if it took a string, so it always passes the type
		// test.
		Type type = ps.Length == 0 ? typeof(string) : ps[0].ParameterType;
		TypeCode code = Type.GetTypeCode(type);
		// An enum reports its underlying integer type's code and so passes the numeric range;
		// char, whose code comes just before SByte, does not.
		return type == typeof(Vector2) || code == TypeCode.String || code == TypeCode.Boolean || (code >= TypeCode.SByte && code <= TypeCode.Decimal);
	}

	private static object Convert(string text, Type type)
	{
		if (type.IsEnum)
		{
			// Enum.Parse is case-sensitive here and also accepts a number or a comma-separated
			// list of names.
			return Enum.Parse(type, text);
		}
		if (type == typeof(Vector2))
		{
			// The text is x,y with dots as decimal points, e.g. 1.5,-2 gives (1.5, -2); a missing
			// part throws, and Press then reports the text as not a Vector2.
			string[] xy = text.Split(',');
			return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
		}
		// ChangeType with the invariant culture covers the numeric types and bool, where True and
		// false are accepted in any case.
		return type == typeof(string) ? text : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	private void Tap(string what)
	{
		Component byClass;
		GameObject target = Resolve(what, out byClass);
		if (target == null)
		{
			return;
		}
		Collider2D collider = target.GetComponent<Collider2D>();
		// A disabled Collider2D refuses the touch; an object with no Collider2D is still tapped.
		if (collider != null && !collider.enabled)
		{
			output.WriteLine(PathOf(target.transform) + " takes no touch now");
			return;
		}
		bool handled = false;
		// Stops at the first component that declares a parameterless OnMouseUp or OnClick of any
		// visibility, preferring OnMouseUp on that component.
		foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
		{
			foreach (string message in new[] { "OnMouseUp", "OnClick" })
			{
				MethodInfo m = mb.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m != null)
				{
					handled = true;
					// SendMessage on a component calls the named method on every MonoBehaviour of
					// that GameObject, not only on mb.
					mb.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
					break;
				}
			}
			if (handled)
			{
				break;
			}
		}
		if (!handled)
		{
			output.WriteLine(PathOf(target.transform) + " does not answer a touch");
			return;
		}
		// The frame only steps when a handler was found.
		Engine.Step();
	}

	#endregion

	#region look

	private void Look()
	{
		// Each section is written only when its manager or object exists, so look works in every
		// scene; the order is view, dialogs, loading indicator, ad banner, level, then test board.
		ViewManager views = ViewManager.instance;
		if (views != null)
		{
			output.WriteLine("View: " + views.curView);
			foreach (View v in views.views.Where(v => v != null && v.gameObject.activeInHierarchy))
			{
				Texts(v.gameObject);
			}
		}
		DialogManager dialogs = DialogManager.instance;
		if (dialogs != null)
		{
			foreach (BaseDialog d in dialogs.dialogs.Where(d => d != null && d.gameObject.activeInHierarchy))
			{
				output.WriteLine("Dialog: " + d.dialogID + " (" + d.GetType().Name + ")");
				Texts(d.gameObject);
			}
		}
		if (GUIManager.instance != null && GUIManager.instance.LoadingIndicator != null && GUIManager.instance.LoadingIndicator.activeInHierarchy)
		{
			output.WriteLine("Loading indicator: " + GUIManager.instance.LoadingIndicator.GetComponent<Text>().text);
		}
		if (GeneralAdsManager.instance != null)
		{
			// Reads the non-public field bannerView declared on EAdManager by reflection; GetValue
			// needs GeneralAdsManager.instance to be an EAdManager.
			GoogleMobileAds.Api.BannerView banner = (GoogleMobileAds.Api.BannerView)typeof(EAdManager).GetField("bannerView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GeneralAdsManager.instance);
			if (banner != null && banner.Visible)
			{
				output.WriteLine("Ad banner: on screen");
			}
		}
		// The board is printed only in the Play scene while a TileManager exists.
		if (Engine.ActiveScene == "Play" && TileManager.instance != null)
		{
			Level();
		}
		TestGenerateSudoku test = UnityEngine.Object.FindObjectOfType<TestGenerateSudoku>();
		if (test != null && test.sudoku != null)
		{
			TestBoard(test);
		}
	}

	/// <summary>The test scene's grid: the labels named "x:y" under its first child, with the region of each cell.</summary>
	private void TestBoard(TestGenerateSudoku test)
	{
		// A cell's region number is 1 to 6 by which uniqueRule list holds it, and 0 when none
		// does, since FindIndex returns -1.
		List<Location>[] regions = { test.uniqueRule1, test.uniqueRule2, test.uniqueRule3, test.uniqueRule4, test.uniqueRule5, test.uniqueRule6 };
		// The grid is taken as square, its side being the count of test.sudoku.result.
		int size = test.sudoku.result.Count;
		output.WriteLine("Generated board (region number, then the value on label \"x:y\"):");
		// Rows print from the highest y down, so y=0 is the last line.
		for (int y = size - 1; y >= 0; y--)
		{
			StringBuilder row = new StringBuilder("  y=" + y + " ");
			for (int x = 0; x < size; x++)
			{
				Transform label = test.transform.GetChild(0).Find(x + ":" + y);
				int region = Array.FindIndex(regions, r => r.Contains(new Location { x = x, y = y })) + 1;
				// Region 3 and label text 7 print as " 37"; a missing label prints ? after the
				// region.
				row.Append(" " + region + (label != null ? label.GetComponent<UILabel>().text : "?"));
			}
			output.WriteLine(row.ToString());
		}
	}

	private void Texts(GameObject root)
	{
		// cut is the length of the path above root, so printed paths start at root's own name:
		// GUI/ViewManager/Home/Title prints as Home/Title.
		int cut = PathOf(root.transform).Length - root.name.Length;
		// GetComponentsInChildren includes root itself and skips inactive children, so hidden
		// parts are not printed.
		foreach (Transform t in root.GetComponentsInChildren<Transform>())
		{
			// Skips a MapLevelItem and anything up to two levels below one, because the LevelPage
			// line sums up each level item.
			if (Enumerable.Range(0, 3).Any(up => Up(t, up) != null && Up(t, up).GetComponent<MapLevelItem>() != null))
			{
				continue;
			}
			string text = null;
			Text uText = t.GetComponent<Text>();
			UILabel label = t.GetComponent<UILabel>();
			InputField field = t.GetComponent<InputField>();
			UIInput input = t.GetComponent<UIInput>();
			UIButton button = t.GetComponent<UIButton>();
			Image image = t.GetComponent<Image>();
			// An object prints at most one text, the first that applies: enabled uGUI Text,
			// enabled NGUI label, input field, NGUI input, button sprite in brackets, image sprite
			// in angle brackets.
			if (uText != null && uText.enabled)
			{
				text = uText.text;
			}
			else if (label != null && label.enabled)
			{
				text = label.text;
			}
			else if (field != null)
			{
				text = field.text;
			}
			else if (input != null)
			{
				text = input.value;
			}
			else if (button != null && !string.IsNullOrEmpty(button.normalSprite))
			{
				text = "[" + button.normalSprite + "]";
			}
			else if (image != null && image.enabled && image.sprite != null)
			{
				// A picture that the code set (a cup, a mark, an avatar): its name.
				text = "<" + image.sprite.name + ">";
			}
			if (!string.IsNullOrEmpty(text))
			{
				// Line breaks become " / " so each object stays on one output line.
				output.WriteLine("  " + PathOf(t).Substring(cut) + ": " + text.Replace("\n", " / "));
			}
			// A level reads as locked when its image shows inactiveLevelSprite; otherwise it shows
			// how many of its three star images show activeStarSpite, e.g. 4 2* for level 4 with
			// two stars.
			LevelPage page = t.GetComponent<LevelPage>();
			if (page != null)
			{
				// One line a page: each level with its stars, or locked.
				output.WriteLine("  " + PathOf(t).Substring(cut) + ": " + string.Join("  ", t.GetComponentsInChildren<MapLevelItem>().Select(item =>
					item.level + (item.GetComponent<Image>().sprite == item.inactiveLevelSprite ? " locked" : " " + new[] { item.star1, item.star2, item.star3 }.Count(i => i.sprite == item.activeStarSpite) + "*"))));
			}
		}
	}


	private static Transform Up(Transform t, int steps)
	{
		// Stops early at the root, so stepping past it gives null and Up(t, 0) is t itself.
		for (int i = 0; i < steps && t != null; i++)
		{
			t = t.parent;
		}
		return t;
	}

	private static string Letter(CiviType type)
	{
		// The first letter of the enum name, or a dot for None; the legend that Level prints names
		// the letters.
		return type == CiviType.None ? "." : type.ToString().Substring(0, 1);
	}

	private void Level()
	{
		TileManager tiles = TileManager.instance;
		DataManager data = DataManager.instance;
		GameManager game = GameManager.instance;
		// The header always prints; level text and game state are left empty when there is no
		// GameManager.
		output.WriteLine("Level: " + (game != null ? game.levelText.text : "") + "   mode " + data.curMechanic
			+ "   score " + data.score + "   stars " + data.storyLevelStarNum + "   state " + (game != null ? game.gameState.ToString() : ""));
		// With no result tiles there is nothing to size the board by, so only the header is
		// printed.
		if (tiles.resulltData == null || tiles.resulltData.Count == 0)
		{
			return;
		}
		// The side is one more than the largest x or y of any result tile: cells reaching 5,3 give
		// a 6 by 6 grid.
		int size = tiles.resulltData.Max(r => Math.Max(r.location.x, r.location.y)) + 1;
		output.WriteLine("Board (cell \"Location: x:y\"; region number, then the candy placed or '.'; * locked; + helper):");
		for (int y = size - 1; y >= 0; y--)
		{
			StringBuilder row = new StringBuilder("  y=" + y + " ");
			for (int x = 0; x < size; x++)
			{
				ResultTile cell = tiles.GetResultTileByLocation(x, y);
				if (cell == null)
				{
					// Five spaces, the width of a cell whose region number is one character, so
					// holes keep the columns in line.
					row.Append("     ");
					continue;
				}
				// A candy letter shows only when the cell is filled and holds a placed
				// civilization; otherwise a dot.
				string candy = cell.isFill && cell.civiComplete != null ? Letter(cell.civiComplete.foodType) : ".";
				row.Append(" " + cell.uniqueID + candy + (cell.isLock ? "*" : " ") + (cell.tileReference ? "+" : " "));
			}
			output.WriteLine(row.ToString());
		}
		output.WriteLine("  candies: J Japan, P Persian, M Mayan, E Egyptian, R Roman, C China");
		// Helpers are the Support and Obstacle tiles; one parented directly to the GameManager's
		// object is reported as beside the board instead of by cell.
		foreach (Tile t in UnityEngine.Object.FindObjectsOfType<Tile>().Where(t => t is Support || t is Obstacle))
		{
			bool beside = game != null && t.transform.parent == game.transform;
			// (Clone) is removed so instantiated helpers read by their prefab names.
			output.WriteLine("  helper " + t.name.Replace("(Clone)", "") + (beside ? " beside the board" : " at " + t.location.x + "," + t.location.y) + Helper(t));
		}
		if (game != null && game.talkMesgBubble.activeInHierarchy)
		{
			output.WriteLine("Message: " + game.talkMesgBubble.transform.GetChild(0).GetComponent<Text>().text);
		}
		// Effects are root objects whose names start with text_ or treasure-found.
		foreach (GameObject effect in ActiveObjects().Where(go => go.transform.parent == null && (go.name.StartsWith("text_") || go.name.StartsWith("treasure-found"))))
		{
			output.WriteLine("Effect: " + effect.name.Replace("(Clone)", ""));
		}
		ControlBarManager bar = ControlBarManager.instance;
		if (bar != null)
		{
			// Names the CharacterControl objects under the control bar, then the type TileManager
			// holds as chosen.
			string items = string.Join(" ", bar.GetComponentsInChildren<CharacterControl>().Select(c => c.name));
			output.WriteLine("Candy bar: " + items + "   chosen: " + tiles.curCiviTypeChoose);
		}
	}

	/// <summary>What a helper shows: its candy icons, numbers and marks (sprites are named after their art).</summary>
	private static string Helper(Tile t)
	{
		// Gives a renderer's sprite name made readable, or null when there is no renderer or
		// sprite, its object is inactive, or its x scale is zero; a sprite named globe_distance_3
		// reads distance 3.
		Func<SpriteRenderer, string> art = r => r != null && r.sprite != null && r.gameObject.activeInHierarchy && r.transform.lossyScale.x != 0 ? r.sprite.name.Replace("Icon", "").Replace("globe_distance_", "distance ").Replace("ice_step", "moves left ") : null;
		List<string> shown = new List<string>();
		if (t is IceSupport)
		{
			shown.Add(art(((IceSupport)t).numberSprite));
		}
		else if (t is MagicGlobe)
		{
			shown.Add(art(((MagicGlobe)t).tileTypeRenderer));
			shown.Add(art(((MagicGlobe)t).distanceRenderer));
		}
		else if (t is MagicBubble)
		{
			shown.Add(art(((MagicBubble)t).tileTypeRenderer));
		}
		else if (t is SweetToothSupport)
		{
			shown.Add(art(((SweetToothSupport)t).candyBubble.GetComponent<TackeBubble>().tileTypeRenderer));
		}
		else if (t is PirateWitch)
		{
			// Each hint slot prints as x,y=art from the Tile on that slot; a slot showing nothing
			// is dropped.
			foreach (Transform slot in ((PirateWitch)t).hintBubble)
			{
				string a = art(slot.GetComponent<SpriteRenderer>());
				Location l = slot.GetComponent<Tile>().location;
				shown.Add(a == null ? null : l.x + "," + l.y + "=" + a);
			}
		}
		else if (t is SlotWheel)
		{
			SlotWheel w = (SlotWheel)t;
			for (int i = 0; i < w.slotCandies.childCount; i++)
			{
				string a = art(w.slotCandies.GetChild(i).GetComponent<SpriteRenderer>());
				// A slot candy gets (found) when the correct mark at the same child index is
				// active.
				shown.Add(a == null ? null : a + (w.correctMarks.GetChild(i).gameObject.activeSelf ? " (found)" : ""));
			}
		}
		// Nulls from hidden renderers are removed, and with nothing shown the helper line ends
		// without a colon.
		shown.RemoveAll(x => x == null);
		return shown.Count == 0 ? "" : ": " + string.Join(" ", shown);
	}

	#endregion
}

using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start. Does the host's part that Unity did: registers the two scenes and the prefabs,
/// sets the game going on the engine stand-in from the "Home" scene, then reads commands.
/// Options:
///   --prefs DIR      where PlayerPrefs is kept (default ~/.candy-sudoku); a new folder starts fresh
///   --view NAME      the view shown first (a ViewIndex; default the game's own)
///   --scene NAME     the scene to start in: Home (default) or TestGenerateSudoku
///   --server URL     the address that stands in for the game's web services (default: offline)
///   --facebook FILE  the sign-in stand-in's settings (default facebook.json beside the program)
///   --config NAMES   ConfigDataManager's inspector switches to turn on, by field name, comma-joined
///                    (getConfigVersion, getEpisodeConfig, updateEpisodeConfig, updateAdsConfig,
///                    generateRankingInfo); all are off by default
///   --log FILE       the debug log (default player.log in the prefs folder)
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".candy-sudoku");
		string view = null, scene = "Home", server = null, facebook = null, log = null, config = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
			case "--prefs": prefs = args[i + 1]; break;
			case "--view": view = args[i + 1]; break;
			case "--scene": scene = args[i + 1]; break;
			case "--server": server = args[i + 1]; break;
			case "--facebook": facebook = args[i + 1]; break;
			case "--log": log = args[i + 1]; break;
			case "--config": config = args[i + 1]; break;
			default:
				Console.Error.WriteLine("unknown option " + args[i]);
				return 2;
			}
		}
		Directory.CreateDirectory(prefs);
		StreamWriter logWriter = new StreamWriter(log ?? Path.Combine(prefs, "player.log"), false);
		Debug.Sink = logWriter;
		Start(prefs, view, scene, server, facebook, config);
		Console.WriteLine("Started in " + scene + ". Commands: look, press <object> <Method> [text], tap <object>, wait <seconds>, quit.");
		new Commands(Console.Out).Run(Console.In);
		PlayerPrefs.Save();
		logWriter.Close();
		return 0;
	}

	/// <summary>
	/// Sets the game going: the settings, the scenes and prefabs, then the first scene (with the
	/// ConfigDataManager switches named in configFlags turned on before it starts) and one second
	/// of frames.
	/// </summary>
	public static void Start(string prefsFolder, string firstView, string scene, string server, string facebookSettings, string configFlags = null)
	{
		PlayerPrefs.Folder = prefsFolder;
		Application.persistentDataPath = prefsFolder;
		Host.Setup(server, facebookSettings);
		ViewIndex view = firstView == null ? ViewIndex.HomeView : (ViewIndex)Enum.Parse(typeof(ViewIndex), firstView);
		bool inLevel = Array.IndexOf(LevelViews, view) >= 0;
		ViewManager.defaultView = inLevel ? ViewIndex.HomeView : view;
		Engine.LoadSceneNow(scene);
		foreach (string flag in (configFlags ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			typeof(ConfigDataManager).GetField(flag.Trim()).SetValue(ConfigDataManager.instance, true);
		}
		Engine.Run(1f);
		if (inLevel)
		{
			// These views belong to a level: the level is started as the Classic pack's button starts it.
			DataManager.instance.LoadPlayLevelOfMechanic(GameMechanic.Classic);
			Engine.Run(2f);
			ViewManager.SwitchView(view);
			Engine.Run(1f);
		}
	}

	/// <summary>The views that are shown over a level (they read its GameManager).</summary>
	public static readonly ViewIndex[] LevelViews = { ViewIndex.PauseView, ViewIndex.GameOver, ViewIndex.OutOfStarView, ViewIndex.VictoryView };
}

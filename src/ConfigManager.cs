using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileHelpers;
using GameJSON;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Loads the config tables from StreamingAssets/Config. The board table has a working copy in
/// PlayerPrefs "Config/ConfigBoard" (written by ConfigView and by server updates); while that key
/// is empty the shipped ConfigBoard.txt is read instead.
/// </summary>
public class ConfigManager
{
	public const string CONFIG_BOARD_KEY = "Config/ConfigBoard";

	public static ConfigMap configMap;
	public static ConfigMechanic configMechanic;
	public static ConfigEpisode configEpisode;
	public static ConfigLocalization configLocalization;

	/// <summary>
	/// The tables load on the first use of any of them: LocalizationManager reads texts from the
	/// first screen on, before HomeView.WalkedIn would call Init.
	/// </summary>
	static ConfigManager()
	{
		Singleton<ConfigManager>.instance.Init();
	}

	public void Init()
	{
		configMap = new ConfigMap();
		Load(configMap, BoardText());
		configMechanic = new ConfigMechanic();
		Load(configMechanic, ReadFile("ConfigMechanic"));
		configEpisode = new ConfigEpisode();
		Load(configEpisode, ReadFile("ConfigEpisode"));
		configLocalization = new ConfigLocalization();
		Load(configLocalization, ReadFile("ConfigLocalization"));
		Debug.Log("ConfigManager: " + configMap.count + " boards, " + configMechanic.count + " mechanics, " + configEpisode.count + " episodes, " + configLocalization.count + " texts");
	}

	public void Reload()
	{
		Init();
	}

	/// <summary>
	/// Each entry is the JSON of a ConfigMapRecordVersionJSON. Its record replaces the board record
	/// with the same id (or is added), the newest version winning when an id comes more than once;
	/// the table is stored as the working copy and every table reloads.
	/// </summary>
	public void SaveConfigBoardFromJson(List<string> listMapRecordVersion)
	{
		ConfigMap stored = new ConfigMap();
		Load(stored, BoardText());
		Dictionary<int, ConfigMapRecord> board = new Dictionary<int, ConfigMapRecord>();
		foreach (ConfigMapRecord record in stored.records)
		{
			board[record.id] = record;
		}
		foreach (ConfigMapRecordVersionJSON entry in listMapRecordVersion.Select(json => JsonReader.Deserialize<ConfigMapRecordVersionJSON>(json)).OrderBy(entry => entry.version))
		{
			entry.mapRecord.id = entry.id;
			board[entry.id] = entry.mapRecord;
		}
		FileHelperEngine<ConfigMapRecord> engine = new FileHelperEngine<ConfigMapRecord>();
		engine.HeaderText = engine.GetFileHeader();
		PlayerPrefs.SetString(CONFIG_BOARD_KEY, engine.WriteString(board.Values.OrderBy(record => record.id)));
		PlayerPrefs.Save();
		Reload();
	}

	private static string BoardText()
	{
		string text = PlayerPrefs.GetString(CONFIG_BOARD_KEY, string.Empty);
		return string.IsNullOrEmpty(text) ? ReadFile("ConfigBoard") : text;
	}

	private static string ReadFile(string name)
	{
		return File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Config", name + ".txt"));
	}

	private static void Load<TKey, TRecord>(ConfigTable<TKey, TRecord> table, string text) where TRecord : class
	{
		table.BeginLoadAppend();
		table.LoadFromString(text);
		table.EndLoadAppend();
	}
}

/*
 * Loads and syncs episode and mechanic configuration with the game server. On Start it first
 * writes default mechanic entries to PlayerPrefs when MechanicInfo asks for it, then, only if the
 * connection check passes, runs each server task whose inspector flag is set. The version check
 * compares the server's "episode" version with the stored one and fetches the episode records when
 * the server's is newer; those records go through MechanicInfo.SaveLocal. Other flags upload a
 * fixed episode list, push two ad settings, or send ranking and level scores for five player ids.
 * Every request builds a new GameService and runs its coroutine on this object, with results
 * arriving in callbacks.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class ConfigDataManager : SingletonMono<ConfigDataManager> {
	public bool generateRankingInfo;
	public bool getEpisodeConfig;
	public bool updateEpisodeConfig;
	public bool getConfigVersion;
	public bool updateAdsConfig;

	void Start(){
		// The default entries are written whatever the connection state, so local mechanic data
		// exists before any server reply can replace it.
		if (MechanicInfo.ShouldLoadNewMechanicConfig ()) {
			SaveDefaultEpisodeConfig ();
		}

		if(GameServices.ServiceUtils.CheckInternetConnectionWithoutAlert(false))
		{
			if(generateRankingInfo)
			{
				StartCoroutine(GenerateRankingTestData());
			}
			if(getEpisodeConfig)
			{
				GetEpisodeConfigMethod();
			}
			if(updateEpisodeConfig)
			{
				UpdateEpisodeConfigMethod();
			}
			if(getConfigVersion)
			{
				GetConfigVersionMethod();
			}
			if(updateAdsConfig)
			{
				// Two separate requests, one per ad setting; no callback is passed, so their
				// results are not read.
				UpdateAdsConfigMethod("ReplayShow", "20");
				UpdateAdsConfigMethod("ExpShow", "50");
			}
		}
	}

	/// <summary>
	/// Last episode config version seen from the server, 0 until first set; the setter saves
	/// PlayerPrefs at once so a raised version survives a restart.
	/// </summary>
	public int EpisodeConfigVersion
	{
		get { return PlayerPrefs.GetInt("EPISODE_CONFIG_VERSION_KEY", 0); }
		set
		{
			PlayerPrefs.SetInt("EPISODE_CONFIG_VERSION_KEY", value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Only the entry whose parameter is "episode" matters. Example: stored version 2, server
	/// reports 3, so 3 is stored and the episode records are fetched; a report of 2 or less fetches
	/// nothing. The version is saved before the fetch completes.
	/// </summary>
	void GetConfigVersionMethod()
	{
		GameService _caller = new GameService();
		StartCoroutine(_caller.GetConfigVersion( (jsonString) => {
			Debug.LogError("GetConfigVersionMethod --> "+jsonString);
			Dictionary<string, object> dict = Json.Deserialize(jsonString) as Dictionary<string, object>;
			GameServices.Response res = new GameServices.Response();
			// Any non-zero ErrorCode skips the list entirely and leaves stored data unchanged.
			res.ErrorCode = int.Parse(dict["ErrorCode"].ToString());
			res.Message = dict["Message"].ToString();
			res.Object = dict["listCommonConfig"];
			if (res.ErrorCode == 0) {
				var _list = res.Object as List<object>;
				foreach (var item in _list) {
					Dictionary<string, object> _piece = (Dictionary<string, object>)item;
					if (_piece ["parameter"].ToString () == "episode") {
						int _newVersion = int.Parse (_piece ["version"].ToString ());
						if (_newVersion > EpisodeConfigVersion) {
							EpisodeConfigVersion = _newVersion;
							GetEpisodeConfigMethod ();
						}
					}
				}
			}

		}));
	}

	/// <summary>
	/// Fetches the episode records and, when ErrorCode is 0, passes the "records" list to
	/// SaveMechanicInfoConfig.
	/// </summary>
	void GetEpisodeConfigMethod()
	{
		GameService _caller = new GameService();
		StartCoroutine(_caller.GetConfigEpisode( (jsonString) => {
			Debug.LogError("GetEpisodeConfigMethod --> "+jsonString);
			Dictionary<string, object> dict = Json.Deserialize(jsonString) as Dictionary<string, object>;
			GameServices.Response res = new GameServices.Response();
			res.ErrorCode = int.Parse(dict["ErrorCode"].ToString());
			res.Message = dict["Message"].ToString();
			res.Object = dict["records"];
			if (res.ErrorCode == 0) {
				var _list = res.Object as List<object>;
				SaveMechanicInfoConfig(_list);
			}
		}));
	}

	/// <summary>
	/// Uploads a fixed list of eight episode entries with ids 1 to 7 and 9; the server reply is
	/// only logged.
	/// </summary>
	void UpdateEpisodeConfigMethod()
	{
		string jsondata = "[{\"id\":1,\"name\":\"Classic\",\"description\":\"\",\"unlock\":true,\"gemUnlock\":10,\"starUnlock\":0},{\"id\":2,\"name\":\"Portal\",\"description\":\"\",\"unlock\":true,\"gemUnlock\":20,\"starUnlock\":0},{\"id\":3,\"name\":\"SweetTooth\",\"description\":\"\",\"unlock\":false,\"gemUnlock\":30,\"starUnlock\":480},{\"id\":4,\"name\":\"MagicBubble\",\"description\":\"\",\"unlock\":false,\"gemUnlock\":40,\"starUnlock\":864},{\"id\":5,\"name\":\"MagicGlobe\",\"description\":\"\",\"unlock\":false,\"gemUnlock\":50,\"starUnlock\":0},{\"id\":6,\"name\":\"PirateWitch\",\"description\":\"\",\"unlock\":false,\"gemUnlock\":0,\"starUnlock\":1248},{\"id\":7,\"name\":\"SlotWheel\",\"description\":\"\",\"unlock\":false,\"gemUnlock\":0,\"starUnlock\":1632},{\"id\":9,\"name\":\"RandomMode\",\"description\":\"\",\"unlock\":false,\"gemUnlock\":0,\"starUnlock\":2016}]";
		Debug.LogError("UpdateEpisodeConfigMethod jsondata: " + jsondata);
		GameService _caller = new GameService();
		StartCoroutine(_caller.UpdateConfigEpisodeMethod(jsondata, (jsonString) => {
			Debug.LogError("UpdateEpisodeConfigMethod --> "+jsonString);
		}));
	}

	/// <summary>
	/// Writes one JSON entry per id under KEY_MECHANIC_&lt;id&gt;, overwriting whatever was stored,
	/// with no key for id 8, then saves.
	/// </summary>
	void SaveDefaultEpisodeConfig()
	{
		string _first = "{\"id\":1,\"name\":\"Classic\",\"description\":\"\",\"unlock\":true,\"gemUnlock\":0,\"starUnlock\":0}";
		string _second = "{\"id\":2,\"name\":\"Portal\",\"description\":\"\",\"unlock\":true,\"gemUnlock\":0,\"starUnlock\":0}";
		string _third = "{\"id\":3,\"name\":\"SweetTooth\",\"description\":\"\",\"unlock\":false,\"gemUnlock\":0,\"starUnlock\":480}";
		string _four = "{\"id\":4,\"name\":\"MagicBubble\",\"description\":\"\",\"unlock\":false,\"gemUnlock\":0,\"starUnlock\":864}";
		string _five = "{\"id\":5,\"name\":\"MagicGlobe\",\"description\":\"\",\"unlock\":false,\"gemUnlock\":0,\"starUnlock\":0}";
		string _six = "{\"id\":6,\"name\":\"PirateWitch\",\"description\":\"\",\"unlock\":false,\"gemUnlock\":0,\"starUnlock\":1248}";
		string _seven = "{\"id\":7,\"name\":\"SlotWheel\",\"description\":\"\",\"unlock\":false,\"gemUnlock\":0,\"starUnlock\":1632}";
		string _nine = "{\"id\":9,\"name\":\"RandomMode\",\"description\":\"\",\"unlock\":false,\"gemUnlock\":0,\"starUnlock\":2016}";
		PlayerPrefs.SetString ("KEY_MECHANIC_1", _first);
		PlayerPrefs.SetString ("KEY_MECHANIC_2", _second);
		PlayerPrefs.SetString ("KEY_MECHANIC_3", _third);
		PlayerPrefs.SetString ("KEY_MECHANIC_4", _four);
		PlayerPrefs.SetString ("KEY_MECHANIC_5", _five);
		PlayerPrefs.SetString ("KEY_MECHANIC_6", _six);
		PlayerPrefs.SetString ("KEY_MECHANIC_7", _seven);
		PlayerPrefs.SetString ("KEY_MECHANIC_9", _nine);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Each record is cast with as, so an item that is not a dictionary reaches SaveLocal as null.
	/// </summary>
	void SaveMechanicInfoConfig(List<object> list)
	{
		foreach (var item in list) {
			Dictionary<string, object> dict = item as Dictionary<string, object> ;
			MechanicInfo.SaveLocal (dict);
		}
	}

	void UpdateAdsConfigMethod(string name, string value){
		GameService _caller = new GameService();
		StartCoroutine(_caller.UpdateAdsConfigMethod(name, value, null));
	}

	/// <summary>
	/// Checks ids 333 to 337 one at a time, 0.1 s apart. kpiID is cleared before each check, and
	/// each reply starts level score generation for the returned player Id, so several of those
	/// runs can overlap.
	/// </summary>
	IEnumerator GenerateRankingTestData()
	{
		long baseid = 333;
		for (int i = 0; i < 5; i++) {
			long testedId = baseid + i;
			GameService _caller = new GameService ();
			SingletonMono<KPIManager>.instance.kpiID = string.Empty;
			StartCoroutine (_caller.CheckIDMethod (testedId.ToString (), Platform.fb.ToString (), (response) => {
				var dict = Json.Deserialize(response) as Dictionary<string, object>;
				var playerData = dict["PlayerData"] as Dictionary<string, object> ;
				string kpiID = playerData["Id"].ToString();
				StartCoroutine(GenerateTestLevelData(kpiID));
			}));
			yield return new WaitForSeconds(0.1f);
		}
	}
		
	/// <summary>
	/// Walks chapters by enum value from ChinaChapter to MayanChapter, skipping Japanese and Roman,
	/// and sends 160 level scores per chapter with 3 stars, one request every 0.1 s.
	/// </summary>
	IEnumerator GenerateTestLevelData(string id)
	{
		GameService caller = new GameService();
		for (int i = (int)ChapterCollection.ChinaChapter; i <= (int)ChapterCollection.MayanChapter; i++) 
		{
			if(i == (int)ChapterCollection.JapaneseChapter || i == (int)ChapterCollection.RomanChapter)
			{
				continue;	
			}
			for (int j = 1; j <= 160; j++) {
				// The integer Range excludes its upper bound, so scores fall between 600 and 1229.
				int randomScore = UnityEngine.Random.Range (600, 1230);
				StartCoroutine (caller.UpdateLevelInfoMethodWithUserId (id, i.ToString (), j.ToString (), randomScore.ToString (), "3", string.Empty, null));
				yield return new WaitForSeconds(0.1f);
			}
		}
	}
}

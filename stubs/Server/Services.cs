// Stand-in for the game's servers' methods: the game service (GameService.cs), the config API
// (Client.cs through GameRequest) and the ads service (EAdService.cs), each storing what it is sent
// and answering in the JSON shape its caller parses.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServers
{
	public partial class GameServer
	{
		private static readonly JsonSerializerSettings skipNulls = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

		private Dictionary<string, Func<Dictionary<string, string>, JObject>> Methods ()
		{
			Dictionary<string, Func<Dictionary<string, string>, JObject>> game = new Dictionary<string, Func<Dictionary<string, string>, JObject>> {
				// Players and their progress.
				{ "CheckIdMethod", CheckId },
				{ "UpdatePlayerDataMethod", UpdatePlayerData },
				{ "GetProfileMethod", f => Reply (Data.PlayerByFacebookId (f ["facebook_id"]), p => Ok ("Profile", p), "Profile") },
				{ "AdjustLifeMethod", f => Reply (Data.PlayerByFacebookId (f ["facebook_id"]), p => {
						p.life += int.Parse (f ["quality"]);
						return Ok ("life", p.life);
					}) },
				{ "UpdateLevelInfoMethod", f => {
						PlayerFor (f ["id"]).SaveResult (int.Parse (f ["packId"]), int.Parse (f ["level"]), int.Parse (f ["score"]), int.Parse (f ["star"]), f ["rule"]);
						return Ok ();
					} },
				{ "SyncMechanicInfoMethod", f => {
						Player p = PlayerFor (f ["id"]);
						foreach (JObject e in JArray.Parse (f ["data"]))
							p.SaveResult ((int)e ["packId"], (int)e ["id"], (int)e ["score"], (int)e ["star"], (string)e ["rule"]);
						return Ok ();
					} },
				{ "BuyItemsMethod", f => {
						PlayerFor (f ["id"]).items.Add (Pick (f, "item_id", "type"));
						return Ok ();
					} },
				{ "GetShopItemsMethod", f => Ok ("Items", Data.Players.SelectMany (p => p.items).GroupBy (i => i ["item_id"] + "/" + i ["type"]).Select (g => g.First ())) },
				{ "SaveTokenMethod", f => {
						PlayerFor (f ["id"]).notificationToken = f ["notification_token"];
						return Ok ();
					} },
				// Rankings.
				{ "GetRankingMethod", LevelRanking },
				{ "GlobalRankingMethod", GlobalRanking },
				// KPI.
				{ "RequestIdMethod", f => {
						string id = Data.NewId ();
						Data.KpiIds.Add (id);
						return Ok ("Id", id);
					} },
				{ "ConfigMethod", f => {
						bool on;
						return Ok ("EnableKPI", !Data.KpiConfig.TryGetValue (f ["name"], out on) || on);
					} },
				{ "ActionMethod", f => {
						Data.Actions.Add (Pick (f, "id", "action", "device"));
						return Ok ();
					} },
				{ "ParamMethod", f => {
						Data.Params.Add (Pick (f, "facebook_id", "param", "device"));
						return Ok ();
					} },
				// Configs: episode, map and mechanic records with their versions; the ads switches.
				{ "GetCommonMethod", f => Ok ("listCommonConfig", Data.Configs.Select (c => new JObject { { "parameter", c.Key }, { "version", c.Value.version } })) },
				{ "GetEpisodeMethod", f => Ok ("records", Config ("episode").records) },
				{ "GetMapMethod", f => Ok ("records", Config ("map").records) },
				{ "GetMechanicMethod", f => Ok ("records", Config ("mechanic").records) },
				{ "GetAllConfigs", f => {
						JObject all = Ok ();
						foreach (KeyValuePair<string, VersionedConfig> c in Data.Configs)
							all [c.Key] = c.Value.records;
						return all;
					} },
				{ "UpdateEpisodeMethod", f => UpdateConfig ("episode", f ["data"]) },
				{ "UpdateMapMethod", f => UpdateConfig ("map", f ["data"]) },
				{ "UpdateMechanicMethod", f => UpdateConfig ("mechanic", f ["data"]) },
				{ "GetAdsConfig1Method", f => Ok ("Ads", Data.AdsConfig.Select (a => new JObject { { "Name", a.Key }, { "Value", a.Value } })) },
				{ "UpdateAdsConfigMethod", f => {
						Data.AdsConfig [f ["name"]] = f ["value"];
						return Ok ();
					} },
			};
			Dictionary<string, Func<Dictionary<string, string>, JObject>> api = new Dictionary<string, Func<Dictionary<string, string>, JObject>> {
				{ "GetCommonVersion", f => CommonVersions () },
				{ "ResetConfigCommon", f => {
						foreach (string name in Data.CommonVersions.Keys.ToList ())
							Data.CommonVersions [name] = 0;
						Data.CommonVersions [Board] = 0;
						Data.Board.ForEach (r => r.version = 0);
						return CommonVersions ();
					} },
				{ "GetNewestConfigBoard", f => Ok ("listMapRecordVersion", Data.Board.OrderBy (r => r.id).Select (r => JsonConvert.SerializeObject (r))) },
				{ "UpdateConfigBoard", f => {
						JObject record = JObject.Parse (f ["configString"]);
						int id = (int)record ["id"];
						int version;
						Data.CommonVersions.TryGetValue (Board, out version);
						Data.CommonVersions [Board] = ++version;
						Data.Board.RemoveAll (r => r.id == id);
						Data.Board.Add (new BoardRecord { id = id, version = version, mapRecord = record });
						return Ok ("configBoardVersion", version);
					} },
				{ "GetConfigMapRecord", f => {
						BoardRecord r = Data.Board.FirstOrDefault (b => b.id == int.Parse (f ["id"]));
						return r == null ? Reply (1, "No board record " + f ["id"]) : Ok ("configMapRecord", r.mapRecord);
					} },
			};
			Dictionary<string, Func<Dictionary<string, string>, JObject>> all = new Dictionary<string, Func<Dictionary<string, string>, JObject>> ();
			foreach (var m in game)
				all [GameServicePath + m.Key] = m.Value;
			foreach (var m in api)
				all [ConfigApiPath + m.Key] = m.Value;
			// The ads service holds nothing but its ad units; with none it answers an error, so the
			// client asks again later rather than keeping no keys for the day.
			all [AdsServicePath + "GetAdInfoMethod"] = f => Data.AdUnits.Count == 0 ? Reply (1, "No ads for " + f ["name"], "Ads", new JArray ()) : Ok ("Ads", Data.AdUnits);
			return all;
		}

		/// <summary>The config API's name for the board records' version (Client.GetConfig reads
		/// it as "ConfigBoard" + "Version").</summary>
		private const string Board = "ConfigBoard";

		/// <summary>Finds the player by pfId and platform, or makes one (isFirstLogin), keeping the
		/// KPI id sent as its Id when no player has it.</summary>
		private JObject CheckId (Dictionary<string, string> f)
		{
			string pfId = f ["pfId"], platform = f ["platformType"], id = f ["id"];
			Player player = Data.Players.FirstOrDefault (p => p.pfId == pfId && p.platformType == platform);
			bool first = player == null;
			if (first)
				Data.Players.Add (player = new Player { Id = id != "" && Data.PlayerById (id) == null ? id : Data.NewId (), pfId = pfId, platformType = platform });
			return Ok ("PlayerData", player, "isFirstLogin", first);
		}

		/// <summary>data: {Id, fbID, firstName, lastName, email, country, removeAds, expScore}.</summary>
		private JObject UpdatePlayerData (Dictionary<string, string> f)
		{
			JObject data = JObject.Parse (f ["data"]);
			string id = (string)data ["Id"] ?? "", fbId = (string)data ["fbID"] ?? "";
			Player player = Data.PlayerById (id) ?? Data.PlayerByFacebookId (fbId);
			if (player == null)
				Data.Players.Add (player = new Player { Id = id != "" ? id : Data.NewId (), pfId = fbId, platformType = "fb" });
			id = player.Id;
			JsonConvert.PopulateObject (f ["data"], player, skipNulls);
			player.Id = id;
			return Ok ();
		}

		/// <summary>The best scores of a level among the player and the friends asked for.</summary>
		private JObject LevelRanking (Dictionary<string, string> f)
		{
			List<string> ids = f ["friendIds"].Split (',').Concat (new[] { f ["facebook_id"] }).ToList ();
			int pack = int.Parse (f ["packId"]), level = int.Parse (f ["level"]);
			return Ok ("BestPlayers", Data.Players.Where (p => p.FacebookId != null && ids.Contains (p.FacebookId) && p.Result (pack, level) != null)
				.OrderByDescending (p => p.Result (pack, level).score).Take (int.Parse (f ["count"]))
				.Select (p => new JObject { { "fbID", p.FacebookId }, { "name", p.Name }, { "score", p.Result (pack, level).score } }));
		}

		/// <summary>All players known by a Facebook id ranked by experience: the first count, and
		/// the asking player's own row wherever it is.</summary>
		private JObject GlobalRanking (Dictionary<string, string> f)
		{
			int count = int.Parse (f ["count"]);
			return Ok ("GlobalRanking", Data.Players.Where (p => p.FacebookId != null).OrderByDescending (p => p.Experience)
				.Select ((p, i) => new { p, rank = i + 1 }).Where (r => r.rank <= count || r.p.FacebookId == f ["facebook_id"])
				.Select (r => new JObject { { "fbID", r.p.FacebookId }, { "name", r.p.Name }, { "totalScore", r.p.Experience }, { "rank", r.rank } }));
		}

		private JObject CommonVersions ()
		{
			return Ok ("listCommonConfig", Data.CommonVersions.Select (v => new JObject { { "Parameter", v.Key }, { "Version", v.Value } }));
		}

		private VersionedConfig Config (string name)
		{
			VersionedConfig config;
			return Data.Configs.TryGetValue (name, out config) ? config : new VersionedConfig ();
		}

		private JObject UpdateConfig (string name, string data)
		{
			VersionedConfig config = Config (name);
			config.records = JToken.Parse (data);
			config.version++;
			Data.Configs [name] = config;
			return Ok ("version", config.version);
		}

		/// <summary>The player with that id; one is made for an id not seen before.</summary>
		private Player PlayerFor (string id)
		{
			if (id == "")
				throw new ArgumentException ("No player id");
			Player player = Data.PlayerById (id);
			if (player == null)
				Data.Players.Add (player = new Player { Id = id });
			return player;
		}

		private static Dictionary<string, string> Pick (Dictionary<string, string> f, params string[] names)
		{
			return names.ToDictionary (n => n, n => f [n]);
		}

		private static JObject Reply (Player player, Func<Player, JObject> found, string emptyField = null)
		{
			return player != null ? found (player) : emptyField == null ? Reply (1, "No such player") : Reply (1, "No such player", emptyField, null);
		}

		private static JObject Ok (params object[] fields)
		{
			return Reply (0, "", fields);
		}

		/// <summary>{ErrorCode, Message, name1: value1, ...}.</summary>
		private static JObject Reply (int errorCode, string message, params object[] fields)
		{
			JObject reply = new JObject { { "ErrorCode", errorCode }, { "Message", message } };
			for (int i = 0; i < fields.Length; i += 2)
				reply [(string)fields [i]] = fields [i + 1] == null ? JValue.CreateNull () : JToken.FromObject (fields [i + 1]);
			return reply;
		}
	}
}

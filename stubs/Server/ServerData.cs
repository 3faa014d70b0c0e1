// Stand-in for the game's servers' storage: what the game service, the config API and the ads
// service keep of what they are sent, in memory and, when a data file is given, in that JSON file.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServers
{
	/// <summary>Everything the servers hold; the data file is this object as JSON.</summary>
	public class ServerData
	{
		/// <summary>The last id handed out (KPI ids and player ids share it).</summary>
		public int NextId;
		public List<Player> Players = new List<Player> ();
		/// <summary>The KPI ids given by RequestIdMethod.</summary>
		public List<string> KpiIds = new List<string> ();
		/// <summary>ActionMethod's and ParamMethod's records, as sent (id/facebook_id, action/param, device).</summary>
		public List<Dictionary<string, string>> Actions = new List<Dictionary<string, string>> ();
		public List<Dictionary<string, string>> Params = new List<Dictionary<string, string>> ();
		/// <summary>ConfigMethod's switches by name ("log"); a name not held answers true.</summary>
		public Dictionary<string, bool> KpiConfig = new Dictionary<string, bool> ();
		/// <summary>UpdateAdsConfigMethod's values by name (ReplayShow, ExpShow).</summary>
		public Dictionary<string, string> AdsConfig = new Dictionary<string, string> ();
		/// <summary>The ads service's ad units ({platform, type, provider, key}); set in the data file.</summary>
		public List<AdUnit> AdUnits = new List<AdUnit> ();
		/// <summary>The game service's configs by parameter ("episode", "map", "mechanic"): the
		/// records last sent by Update*Method and a version raised by each update.</summary>
		public Dictionary<string, VersionedConfig> Configs = new Dictionary<string, VersionedConfig> ();
		/// <summary>The config API's versions by parameter ("ConfigBoard").</summary>
		public Dictionary<string, int> CommonVersions = new Dictionary<string, int> ();
		/// <summary>The config API's board records, one per level id, each with the version it was stored at.</summary>
		public List<BoardRecord> Board = new List<BoardRecord> ();

		public static ServerData Load (string file)
		{
			return file != null && File.Exists (file) ? JsonConvert.DeserializeObject<ServerData> (File.ReadAllText (file)) : new ServerData ();
		}

		public string ToJson ()
		{
			return JsonConvert.SerializeObject (this, Formatting.Indented);
		}

		public string NewId ()
		{
			string id;
			do
				id = (++NextId).ToString ();
			while (Players.Any (p => p.Id == id) || KpiIds.Contains (id));
			return id;
		}

		public Player PlayerById (string id)
		{
			return Players.FirstOrDefault (p => p.Id == id);
		}

		public Player PlayerByFacebookId (string fbId)
		{
			return Players.FirstOrDefault (p => p.FacebookId == fbId);
		}
	}

	/// <summary>A player as CheckIdMethod answers it in PlayerData (UserManager.ParseUserProfileFromServer).</summary>
	public class Player
	{
		public string Id = "";
		public string pfId = "";
		public string platformType = "";
		public string fbID = "";
		public string firstName = "";
		public string lastName = "";
		public string email = "";
		public string country = "";
		public string removeAds = "False";
		public string expScore = "0";
		public int life;
		public string notificationToken = "";
		public List<Pack> packs = new List<Pack> ();
		/// <summary>BuyItemsMethod's items ({item_id, type}).</summary>
		public List<Dictionary<string, string>> items = new List<Dictionary<string, string>> ();

		/// <summary>The Facebook id the rankings know the player by.</summary>
		[JsonIgnore]
		public string FacebookId {
			get { return fbID != "" ? fbID : platformType == "fb" ? pfId : null; }
		}

		[JsonIgnore]
		public long Experience {
			get { long e; return long.TryParse (expScore, out e) ? e : 0; }
		}

		[JsonIgnore]
		public string Name {
			get { return (firstName + " " + lastName).Trim (); }
		}

		public Level Result (int packId, int level)
		{
			Pack pack = packs.FirstOrDefault (p => p.ID == packId);
			return pack == null ? null : pack.levels.FirstOrDefault (l => l.id == level);
		}

		/// <summary>Keeps a level's best score and stars, and the rule last sent.</summary>
		public void SaveResult (int packId, int level, int score, int star, string rule)
		{
			Pack pack = packs.FirstOrDefault (p => p.ID == packId);
			if (pack == null) {
				packs.Add (pack = new Pack { ID = packId });
				packs.Sort ((a, b) => a.ID.CompareTo (b.ID));
			}
			Level result = pack.levels.FirstOrDefault (l => l.id == level);
			if (result == null) {
				pack.levels.Add (result = new Level { id = level });
				pack.levels.Sort ((a, b) => a.id.CompareTo (b.id));
			}
			result.score = System.Math.Max (result.score, score);
			result.star = System.Math.Max (result.star, star);
			if (!string.IsNullOrEmpty (rule) || result.rule == null)
				result.rule = rule;
		}
	}

	public class Pack
	{
		public int ID;
		public List<Level> levels = new List<Level> ();
	}

	public class Level
	{
		public int id;
		public int score;
		public int star;
		public string rule;
	}

	/// <summary>One ad unit as GetAdInfoMethod answers it (EAdController's Ad).</summary>
	public class AdUnit
	{
		public string platform;
		public string type;
		public string provider;
		public string key;
	}

	public class VersionedConfig
	{
		public int version;
		public JToken records = new JArray ();
	}

	/// <summary>One entry of GetNewestConfigBoard (GameJSON.ConfigMapRecordVersionJSON).</summary>
	public class BoardRecord
	{
		public int id;
		public int version;
		public JObject mapRecord;
	}
}

// Stand-in for Facebook.MiniJSON (Json.Deserialize / Json.Serialize), backed by Newtonsoft.Json.
// Objects come back as Dictionary<string, object>, arrays as List<object>, integers as long, other
// numbers as double, and true/false as bool; text that is not JSON gives null, as MiniJSON does.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize (string json)
		{
			if (json == null)
				return null;
			try {
				JsonTextReader reader = new JsonTextReader (new StringReader (json)) { DateParseHandling = DateParseHandling.None };
				return Plain (JToken.ReadFrom (reader));
			} catch (JsonException) {
				return null;
			}
		}

		public static string Serialize (object obj)
		{
			return JsonConvert.SerializeObject (obj);
		}

		/// <summary>Turns a parsed token into the plain containers and values that MiniJSON gives.</summary>
		internal static object Plain (JToken token)
		{
			JObject o = token as JObject;
			if (o != null)
				return o.Properties ().ToDictionary (p => p.Name, p => Plain (p.Value));
			JArray a = token as JArray;
			if (a != null)
				return a.Select (Plain).ToList ();
			return ((JValue)token).Value;
		}
	}
}

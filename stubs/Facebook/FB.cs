// Stand-in for the Facebook Unity SDK (Facebook.Unity). Sign-in is not rebuilt: one local test
// account is read from a JSON settings file (FB.SettingsFile; stubs/Facebook/facebook.json is an
// example) when Soomla Profile logs in; the Graph calls answer from that account, and callbacks
// run at once, inside the call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T> (T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }

		string RawResult { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public enum HttpMethod
	{
		GET
	}

	internal class Result : IGraphResult, IAppRequestResult
	{
		public string Error { get; set; }

		public string RawResult { get; set; }
	}

	public static class FB
	{
		/// <summary>
		/// The settings file of the test account: {"login_cancelled": bool, "profile": {...},
		/// "friends": [...], "invitable_friends": [...]}, each person with id, first_name, last_name
		/// and picture (a url); the profile also has email, birthday, gender, location, username.
		/// The start program or a test sets it; by default facebook.json beside the program.
		/// </summary>
		public static string SettingsFile = Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "facebook.json");

		/// <summary>The settings of the signed-in account; null while signed out.</summary>
		internal static JObject account;

		internal static JObject ReadSettings ()
		{
			if (!File.Exists (SettingsFile))
				return null;
			using (JsonTextReader reader = new JsonTextReader (File.OpenText (SettingsFile)) { DateParseHandling = DateParseHandling.None })
				return JObject.Load (reader);
		}

		/// <summary>
		/// Answers "me/friends" and "me/invitable_friends" from the signed-in account: {"data": [...]}
		/// with the fields named by "fields=" (id and name when none), cut by "offset=" and "limit=".
		/// </summary>
		public static void API (string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			string[] parts = query.Split (new[] { '?' }, 2);
			Dictionary<string, string> args = new Dictionary<string, string> ();
			if (parts.Length > 1)
				foreach (string pair in parts[1].Split ('&')) {
					int eq = pair.IndexOf ('=');
					if (eq > 0)
						args[pair.Substring (0, eq)] = pair.Substring (eq + 1);
				}
			string list = parts[0] == "me/friends" ? "friends" : parts[0] == "me/invitable_friends" ? "invitable_friends" : null;
			Result result = new Result ();
			if (account == null)
				result.Error = "An active access token must be used to query information about the current user.";
			else if (list == null)
				result.Error = "Unsupported get request: " + parts[0];
			if (result.Error != null) {
				result.RawResult = new JObject (new JProperty ("error", new JObject (new JProperty ("message", result.Error)))).ToString (Formatting.None);
			} else {
				string fieldList;
				List<string> fields = args.TryGetValue ("fields", out fieldList) ? fieldList.Split (',').Select (f => f.Split ('.')[0]).ToList () : new List<string> { "id", "name" };
				IEnumerable<JToken> people = (account[list] as JArray ?? new JArray ()).Skip (args.ContainsKey ("offset") ? int.Parse (args["offset"]) : 0);
				if (args.ContainsKey ("limit"))
					people = people.Take (int.Parse (args["limit"]));
				JArray data = new JArray (people.Select (p => Person (p, fields)));
				result.RawResult = new JObject (new JProperty ("data", data)).ToString (Formatting.None);
			}
			if (callback != null)
				callback (result);
		}

		/// <summary>One person as the Graph API gives it, with only the fields asked for.</summary>
		private static JObject Person (JToken p, List<string> fields)
		{
			JObject full = new JObject (
				               new JProperty ("id", (string)p["id"]),
				               new JProperty ("name", ((string)p["first_name"] + " " + (string)p["last_name"]).Trim ()),
				               new JProperty ("first_name", (string)p["first_name"]),
				               new JProperty ("last_name", (string)p["last_name"]),
				               new JProperty ("picture", new JObject (new JProperty ("data", new JObject (new JProperty ("url", (string)p["picture"]))))));
			return new JObject (full.Properties ().Where (f => fields.Contains (f.Name)));
		}

		/// <summary>Sends the request to the ids given: {"request": id, "to": [ids]}.</summary>
		public static void AppRequest (string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			JObject raw = new JObject (
				              new JProperty ("request", DateTime.UtcNow.Ticks.ToString ()),
				              new JProperty ("to", new JArray ((to ?? new string[0]).ToArray ())));
			if (callback != null)
				callback (new Result { RawResult = raw.ToString (Formatting.None) });
		}

		public static void LogOut ()
		{
			account = null;
		}
	}
}

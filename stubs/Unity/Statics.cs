// Stand-in for the Unity engine's static services: Time, Debug (to a log, never to stdout),
// Application, Screen, SystemInfo, Input, PlayerPrefs (kept in a file whose folder the host sets),
// Resources (a registry that the host fills; art is a blank placeholder) and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Time
	{
		private static float scale = 1f;

		public static float time { get; private set; }

		public static float deltaTime { get; private set; }

		public static float unscaledTime { get; private set; }

		public static float unscaledDeltaTime { get; private set; }

		public static float timeScale {
			get { return scale; }
			set { scale = Math.Max (0f, value); }
		}

		internal static void Advance (float dt)
		{
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * scale;
			time += deltaTime;
		}

		internal static void Reset ()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			scale = 1f;
		}
	}

	public static class Debug
	{
		private static TextWriter sink = Console.Error;
		private static readonly object gate = new object ();

		/// <summary>Where the log goes (stderr unless the host names a file).</summary>
		public static TextWriter Sink {
			get { return sink; }
			set { sink = value ?? TextWriter.Null; }
		}

		private static void Write (string kind, object message)
		{
			lock (gate) {
				// Each message becomes one plain text line with a kind prefix, and a null message
				// prints as Null; Unity's console keeps the log type apart from the text and adds
				// a stack trace.
				sink.WriteLine (kind + (message == null ? "Null" : message.ToString ()));
				sink.Flush ();
			}
		}

		public static void Log (object message)
		{
			Write ("", message);
		}

		public static void LogWarning (object message)
		{
			Write ("Warning: ", message);
		}

		public static void LogError (object message)
		{
			Write ("Error: ", message);
		}

		public static void LogException (Exception exception)
		{
			Write ("Exception: ", exception);
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		private static string streamingAssets;
		private static string persistentData;

		/// <summary>Where OpenURL prints the address (the console by default).</summary>
		public static TextWriter UrlSink = Console.Out;

		public static string productName = "Game";

		/// <summary>
		/// The value is only stored; Unity uses it to cap the frame rate.
		/// </summary>
		public static int targetFrameRate { get; set; }

		public static string loadedLevelName {
			get { return Engine.ActiveScene; }
		}

		/// <summary>NotReachable unless the host has pointed WWW at a server.</summary>
		public static NetworkReachability internetReachability {
			get { return WWW.ServerAddress == null ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static string streamingAssetsPath {
			get { return streamingAssets ?? Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets"); }
			set { streamingAssets = value; }
		}

		public static string persistentDataPath {
			get { return persistentData ?? PlayerPrefs.Folder ?? Path.GetTempPath (); }
			set { persistentData = value; }
		}

		public static void OpenURL (string url)
		{
			// Prints the address instead of opening it in a browser as Unity does.
			UrlSink.WriteLine ("OpenURL: " + url);
			UrlSink.Flush ();
		}

	}

	public static class Screen
	{
		/// <summary>
		/// Fixed, writable values; Unity's are read-only properties that report the actual screen.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A new random value on every run, whereas Unity gives the same identifier on the same
		/// device from run to run.
		/// </summary>
		public static string deviceUniqueIdentifier = Guid.NewGuid ().ToString ("N");

		public static string deviceModel {
			get { return "Mono " + Environment.OSVersion.Platform; }
		}
	}

	public static class Input
	{
		/// <summary>Set by the host for the frame that it simulates.</summary>
		public static Vector3 mousePosition;
		public static bool mouseDown;
		public static bool mouseUp;

		public static bool GetMouseButtonDown (int button)
		{
			// Only button 0 is ever pressed here; Unity also reports the right (1) and middle (2)
			// buttons.
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp (int button)
		{
			return button == 0 && mouseUp;
		}

	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values;
		private static string folder;

		/// <summary>The folder of the prefs file; with none, the prefs live in memory only.</summary>
		public static string Folder {
			get { return folder; }
			set {
				folder = value;
				values = null;
			}
		}

		private static string FilePath {
			get { return folder == null ? null : Path.Combine (folder, "playerprefs.json"); }
		}

		private static Dictionary<string, object> Values {
			get {
				if (values != null)
					return values;
				values = new Dictionary<string, object> ();
				string file = FilePath;
				if (file != null && File.Exists (file)) {
					foreach (KeyValuePair<string, JToken> pair in JObject.Parse (File.ReadAllText (file))) {
						JToken v = pair.Value;
						if (v.Type == JTokenType.Integer)
							values [pair.Key] = (int)v;
						else if (v.Type == JTokenType.Float)
							values [pair.Key] = (float)v;
						else
							values [pair.Key] = (string)v;
					}
				}
				return values;
			}
		}

		private static T Get<T> (string key, T defaultValue)
		{
			lock (typeof(PlayerPrefs)) {
				object v;
				return Values.TryGetValue (key, out v) && v is T ? (T)v : defaultValue;
			}
		}

		private static void Set (string key, object value)
		{
			lock (typeof(PlayerPrefs))
				Values [key] = value;
		}

		public static int GetInt (string key)
		{
			return Get (key, 0);
		}

		public static int GetInt (string key, int defaultValue)
		{
			return Get (key, defaultValue);
		}

		public static float GetFloat (string key)
		{
			return Get (key, 0f);
		}

		public static float GetFloat (string key, float defaultValue)
		{
			return Get (key, defaultValue);
		}

		public static string GetString (string key)
		{
			return Get (key, "");
		}

		public static string GetString (string key, string defaultValue)
		{
			return Get (key, defaultValue);
		}

		public static void SetInt (string key, int value)
		{
			Set (key, value);
		}

		public static void SetFloat (string key, float value)
		{
			Set (key, value);
		}

		public static void SetString (string key, string value)
		{
			Set (key, value ?? "");
		}

		public static bool HasKey (string key)
		{
			lock (typeof(PlayerPrefs))
				return Values.ContainsKey (key);
		}

		public static void DeleteKey (string key)
		{
			lock (typeof(PlayerPrefs))
				Values.Remove (key);
		}

		/// <summary>
		/// Writes only when Save is called; Unity also writes the prefs when the application quits,
		/// so here a run that ends without Save loses its changes.
		/// </summary>
		public static void Save ()
		{
			string file = FilePath;
			if (file == null)
				return;
			lock (typeof(PlayerPrefs)) {
				Directory.CreateDirectory (folder);
				File.WriteAllText (file, JsonConvert.SerializeObject (Values, Formatting.Indented));
			}
		}
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object> ();

		/// <summary>Registers a prefab (kept as an asset, never woken) or another asset at a path.</summary>
		public static void Register (string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null)
				Engine.MarkAsset (go);
			asset.name = path.Substring (path.LastIndexOf ('/') + 1);
			assets [path] = asset;
		}

		public static T Load<T> (string path) where T : Object
		{
			return Load (path, typeof(T)) as T;
		}

		public static Object Load (string path)
		{
			return Load (path, typeof(Object));
		}

		public static Object Load (string path, Type systemTypeInstance)
		{
			Object asset;
			if (assets.TryGetValue (path, out asset)) {
				if (systemTypeInstance.IsInstanceOfType (asset))
					return asset;
				GameObject go = asset as GameObject;
				if (go != null && typeof(Component).IsAssignableFrom (systemTypeInstance))
					return go.GetComponent (systemTypeInstance);
				return null;
			}
			if (systemTypeInstance == typeof(Sprite) || systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Texture) || systemTypeInstance == typeof(AudioClip)) {
				// Art is a blank placeholder named after its path.
				Object art = systemTypeInstance == typeof(Sprite) ? (Object)Sprite.Create (new Texture2D (2, 2), new Rect (0, 0, 2, 2), Vector2.zero)
					: systemTypeInstance == typeof(AudioClip) ? (Object)new AudioClip () : new Texture2D (2, 2);
				art.name = path.Substring (path.LastIndexOf ('/') + 1);
				assets [path] = art;
				return art;
			}
			return null;
		}

		/// <summary>
		/// Does nothing, and the asset stays in the registry; in Unity this frees the asset's
		/// memory.
		/// </summary>
		public static void UnloadAsset (Object assetToUnload)
		{
		}
	}

	public static class JsonUtility
	{
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			ContractResolver = new FieldsOnly ()
		};

		private class FieldsOnly : Newtonsoft.Json.Serialization.DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers (Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo> ();
				foreach (FieldInfo f in objectType.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsNotSerialized && (f.IsPublic || f.GetCustomAttributes (typeof(SerializeField), true).Length > 0))
						members.Add (f);
				return members;
			}

			protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty (MemberInfo member, MemberSerialization memberSerialization)
			{
				Newtonsoft.Json.Serialization.JsonProperty p = base.CreateProperty (member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}

		public static T FromJson<T> (string json)
		{
			// Newtonsoft accepts top-level arrays and plain values here; Unity's JsonUtility
			// supports only an object at the top level.
			return JsonConvert.DeserializeObject<T> (json, settings);
		}

		public static string ToJson (object obj)
		{
			return JsonConvert.SerializeObject (obj, settings);
		}
	}
}

// Stand-in for the game's servers (the game service, the config API and the ads service): HTTP on
// 127.0.0.1, reading the requests in the client's own encodings and answering from what it holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServers
{
	public partial class GameServer
	{
		/// <summary>Path of the game service's methods (GameConfig.WEBSERVICE_URL + "/Method").</summary>
		public const string GameServicePath = "/cws_develop_services/Services.asmx/";
		/// <summary>Path of the config API's methods (GameRequest).</summary>
		public const string ConfigApiPath = "/se_develop_services/SEServices.asmx/";
		/// <summary>Path of the ads service's methods (ServiceConfig.SERVER_ADS_URL + "/Method").</summary>
		public const string AdsServicePath = "/ads/Services.asmx/";
		/// <summary>The key string that the client's "param" encoding derives its key and IV from
		/// (ServiceUtils.Encrypt, ServiceConfig.sKey).</summary>
		public const string EncodingKey = "YOUR_ENCRYPTION_KEY";

		private readonly string dataFile;
		private readonly Dictionary<string, Func<Dictionary<string, string>, JObject>> methods;
		private string saved;
		private HttpListener listener;
		private Thread thread;

		/// <summary>What the servers hold; lock Lock while reading it during requests.</summary>
		public ServerData Data { get; private set; }
		public readonly object Lock = new object ();
		public int Port { get; private set; }
		/// <summary>Gets one line per request when set.</summary>
		public Action<string> Log;

		public string Address {
			get { return "http://127.0.0.1:" + Port; }
		}

		/// <summary>Loads the data file when one is given and it exists; every change is saved to it.</summary>
		public GameServer (string dataFile = null)
		{
			this.dataFile = dataFile;
			Data = ServerData.Load (dataFile);
			saved = Data.ToJson ();
			methods = Methods ();
		}

		/// <summary>Listens on 127.0.0.1:port (port 0: a free port, then in Port).</summary>
		public void Start (int port)
		{
			if (port == 0) {
				TcpListener probe = new TcpListener (IPAddress.Loopback, 0);
				probe.Start ();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop ();
			}
			Port = port;
			listener = new HttpListener ();
			listener.Prefixes.Add (Address + "/");
			listener.Start ();
			thread = new Thread (Serve) { IsBackground = true, Name = "GameServer" };
			thread.Start ();
		}

		public void Stop ()
		{
			listener.Close ();
			thread.Join ();
		}

		private void Serve ()
		{
			while (true) {
				HttpListenerContext context;
				try {
					context = listener.GetContext ();
				} catch (Exception) {
					return;
				}
				Answer (context);
			}
		}

		private void Answer (HttpListenerContext context)
		{
			string raw = context.Request.RawUrl;
			int q = raw.IndexOf ('?');
			string path = q < 0 ? raw : raw.Substring (0, q);
			Dictionary<string, string> fields = new Dictionary<string, string> ();
			AddFields (fields, q < 0 ? "" : raw.Substring (q + 1));
			if (context.Request.HasEntityBody)
				using (StreamReader reader = new StreamReader (context.Request.InputStream, Encoding.UTF8))
					AddFields (fields, reader.ReadToEnd ());

			Func<Dictionary<string, string>, JObject> method;
			int status = 200;
			string body;
			lock (Lock) {
				if (!methods.TryGetValue (path, out method)) {
					status = 404;
					body = "No method at " + path;
				} else {
					try {
						if (!path.StartsWith (ConfigApiPath))
							fields = Decode (fields ["param"]);
						body = method (fields).ToString (Formatting.None);
					} catch (Exception e) {
						body = Reply (1, e.Message).ToString (Formatting.None);
					}
					Save ();
				}
			}
			if (Log != null)
				Log (context.Request.HttpMethod + " " + path + " " + JsonConvert.SerializeObject (fields) + " -> " + status + " " + body);
			byte[] bytes = Encoding.UTF8.GetBytes (body);
			context.Response.StatusCode = status;
			context.Response.ContentType = status == 200 ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write (bytes, 0, bytes.Length);
			context.Response.Close ();
		}

		private void Save ()
		{
			if (dataFile == null)
				return;
			string json = Data.ToJson ();
			if (json != saved)
				File.WriteAllText (dataFile, json);
			saved = json;
		}

		// Query strings and form bodies: name=value pairs joined by '&', escaped, '+' for a space.
		private static void AddFields (Dictionary<string, string> fields, string text)
		{
			foreach (string pair in text.Split ('&')) {
				if (pair.Length == 0)
					continue;
				int eq = pair.IndexOf ('=');
				string name = eq < 0 ? pair : pair.Substring (0, eq);
				fields [Unescape (name)] = eq < 0 ? "" : Unescape (pair.Substring (eq + 1));
			}
		}

		private static string Unescape (string s)
		{
			return Uri.UnescapeDataString (s.Replace ('+', ' '));
		}

		/// <summary>Reads the client's "param" encoding (ServiceUtils.PostSerialize/Serialize,
		/// EliEncrypt.Serialize): base64 of Rijndael (key and IV: the first 32 bytes that
		/// PasswordDeriveBytes makes of the key string, salted with the ASCII of its length) over
		/// UTF-16 text "beggin" followed by, per entry "key=value", the digit count of its length,
		/// its length and the entry.</summary>
		public static Dictionary<string, string> Decode (string param)
		{
			byte[] cipher = Convert.FromBase64String (param);
			PasswordDeriveBytes derive = new PasswordDeriveBytes (EncodingKey, Encoding.ASCII.GetBytes (EncodingKey.Length.ToString ()));
			string text;
			using (RijndaelManaged rijndael = new RijndaelManaged ())
			using (ICryptoTransform decryptor = rijndael.CreateDecryptor (derive.GetBytes (16), derive.GetBytes (16)))
				text = Encoding.Unicode.GetString (decryptor.TransformFinalBlock (cipher, 0, cipher.Length));
			if (!text.StartsWith ("beggin"))
				throw new FormatException ("param does not start with beggin");
			Dictionary<string, string> fields = new Dictionary<string, string> ();
			for (int i = "beggin".Length; i < text.Length;) {
				int digits = text [i] - '0';
				int length = int.Parse (text.Substring (i + 1, digits));
				string entry = text.Substring (i + 1 + digits, length);
				i += 1 + digits + length;
				int eq = entry.IndexOf ('=');
				fields [entry.Substring (0, eq)] = entry.Substring (eq + 1);
			}
			return fields;
		}
	}
}

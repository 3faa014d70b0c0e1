// Stand-in for the Unity engine's WWW and WWWForm: real HTTP. Requests for the game's service
// hosts go to the address that the host sets (WWW.ServerAddress); with none set, the machine is
// offline and every request ends with an error, as on a device without a network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();

		public void AddField (string fieldName, string value)
		{
			fields.Add (new KeyValuePair<string, string> (fieldName, value ?? ""));
		}

		public Dictionary<string, string> headers {
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}

		public byte[] data {
			get {
				StringBuilder sb = new StringBuilder ();
				foreach (KeyValuePair<string, string> f in fields) {
					if (sb.Length > 0)
						sb.Append ('&');
					sb.Append (Uri.EscapeDataString (f.Key)).Append ('=').Append (Uri.EscapeDataString (f.Value));
				}
				return Encoding.UTF8.GetBytes (sb.ToString ());
			}
		}
	}

	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		/// <summary>The base address (for example http://127.0.0.1:5080) that stands in for the
		/// game's service hosts; null means offline.</summary>
		public static string ServerAddress;

		/// <summary>The hosts that ServerAddress stands in for.</summary>
		public static readonly List<string> ServiceHosts = new List<string> ();

		private static readonly List<Task> pending = new List<Task> ();

		private readonly string requestUrl;
		private volatile bool finished;
		private byte[] responseBytes = new byte[0];
		private string responseError;

		public WWW (string url) : this (url, null, null)
		{
		}

		public WWW (string url, WWWForm form) : this (url, form.data, form.headers)
		{
		}

		public WWW (string url, byte[] postData, Dictionary<string, string> headers)
		{
			requestUrl = url;
			Task t = Task.Run (() => Send (postData, headers));
			lock (pending)
				pending.Add (t);
		}

		private void Send (byte[] postData, Dictionary<string, string> headers)
		{
			try {
				Uri target = Route (new Uri (requestUrl));
				if (target == null)
					throw new WebException ("Cannot resolve destination host");
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create (target);
				request.Timeout = 15000;
				request.Proxy = null;
				if (postData != null) {
					request.Method = "POST";
					string type;
					request.ContentType = headers != null && headers.TryGetValue ("Content-Type", out type) ? type : "application/x-www-form-urlencoded";
					using (Stream s = request.GetRequestStream ())
						s.Write (postData, 0, postData.Length);
				}
				try {
					using (HttpWebResponse response = (HttpWebResponse)request.GetResponse ())
						responseBytes = ReadAll (response);
				} catch (WebException e) {
					HttpWebResponse response = e.Response as HttpWebResponse;
					if (response == null)
						throw;
					responseBytes = ReadAll (response);
					responseError = (int)response.StatusCode + " " + response.StatusDescription;
				}
			} catch (Exception e) {
				responseError = e.Message;
			}
			finished = true;
		}

		private static byte[] ReadAll (HttpWebResponse response)
		{
			using (Stream s = response.GetResponseStream ())
			using (MemoryStream m = new MemoryStream ()) {
				s.CopyTo (m);
				return m.ToArray ();
			}
		}

		// Requests for a service host go to ServerAddress; this machine reaches nothing else.
		private static Uri Route (Uri uri)
		{
			if (ServerAddress == null)
				return null;
			Uri server = new Uri (ServerAddress);
			if (uri.Host == server.Host && uri.Port == server.Port)
				return uri;
			if (!ServiceHosts.Contains (uri.Host))
				return null;
			return new UriBuilder (uri) { Scheme = server.Scheme, Host = server.Host, Port = server.Port }.Uri;
		}

		/// <summary>The frame loop waits here for the requests in flight, so that a request
		/// finishes within the frame after it was made.</summary>
		internal static void WaitForPending ()
		{
			Task[] tasks;
			lock (pending) {
				tasks = pending.ToArray ();
				pending.Clear ();
			}
			if (tasks.Length > 0)
				Task.WaitAll (tasks, 20000);
		}

		public override bool keepWaiting {
			get { return !finished; }
		}

		public bool isDone {
			get { return finished; }
		}

		public string url {
			get { return requestUrl; }
		}

		public string error {
			get { return finished ? responseError : null; }
		}

		public byte[] bytes {
			get { return finished ? responseBytes : new byte[0]; }
		}

		public string text {
			get { return finished ? Encoding.UTF8.GetString (responseBytes) : ""; }
		}

		public Texture2D texture {
			get { return new Texture2D (2, 2) { name = requestUrl }; }
		}

		public static string EscapeURL (string s)
		{
			return Uri.EscapeDataString (s).Replace ("%20", "+");
		}

		public void Dispose ()
		{
		}
	}
}

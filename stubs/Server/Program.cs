// Stand-in for the game's servers, run on its own:
//   mono Server.exe --port 5080 [--data FILE]
// serves on http://127.0.0.1:PORT until stopped; with --data, loads FILE at start and saves every change to it.
using System;
using System.Threading;

namespace GameServers
{
	public static class Program
	{
		public static void Main (string[] args)
		{
			int port = 5080;
			string data = null;
			for (int i = 0; i + 1 < args.Length; i += 2) {
				if (args [i] == "--port")
					port = int.Parse (args [i + 1]);
				else if (args [i] == "--data")
					data = args [i + 1];
				else
					throw new ArgumentException ("Unknown option " + args [i] + "; use --port PORT [--data FILE]");
			}
			GameServer server = new GameServer (data) { Log = Console.WriteLine };
			server.Start (port);
			Console.WriteLine ("Serving on " + server.Address + (data != null ? ", data in " + data : ""));
			Thread.Sleep (Timeout.Infinite);
		}
	}
}

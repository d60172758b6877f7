// Stand-in for the game's web service and match server (see README, "Stand-ins"): starts the
// web-service stand-in and the match server stand-in on 127.0.0.1 and runs until Enter is pressed
// or the input closes. Port: the first argument, else GAME_SERVER_PORT, else 5080. Match server
// port: the second argument, else MATCH_SERVER_PORT, else 6331. Its data: the third argument, else
// ServiceData.json beside the program.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public const string PORT_VARIABLE = "GAME_SERVER_PORT";
		public const string MATCH_PORT_VARIABLE = "MATCH_SERVER_PORT";

		public static void Main(string[] args)
		{
			string l_port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable(PORT_VARIABLE);
			string l_matchPort = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable(MATCH_PORT_VARIABLE);
			var l_server = new Server();
			l_server.State.Load(args.Length > 2 ? args[2] : ServiceState.DataFile);
			l_server.Start(string.IsNullOrEmpty(l_port) ? 5080 : int.Parse(l_port), string.IsNullOrEmpty(l_matchPort) ? 6331 : int.Parse(l_matchPort));
			Console.WriteLine("Game server stand-in listening on " + l_server.BaseUrl);
			Console.WriteLine("Match server stand-in listening on 127.0.0.1:" + l_server.Match.Port + " (TCP)");
			Console.WriteLine("  VOLLEYBALL_GAME_SERVER_URL=" + l_server.BaseUrl);
			Console.WriteLine("  VOLLEYBALL_FIREBASE_URL=" + l_server.FirebaseUrl);
			Console.WriteLine("  VOLLEYBALL_REMOTE_CONFIG_URL=" + l_server.RemoteConfigUrl);
			if (Console.In.ReadLine() == null)
			{
				// No console input (started in the background): run until the process is ended.
				Thread.Sleep(Timeout.Infinite);
			}
			l_server.Stop();
		}
	}
}

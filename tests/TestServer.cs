using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace Tests
{
	/// <summary>
	/// One web-service stand-in for the whole test run, on 127.0.0.1, started before any test runs, so that the
	/// game's container (built once per process) reaches this machine and never the address the code names.
	/// </summary>
	public static class TestServer
	{
		public static GameServer.Server Server { get; private set; }

		[ModuleInitializer]
		internal static void Start()
		{
			Server = new GameServer.Server();
			Server.Start(FreePort());
			Environment.SetEnvironmentVariable("VOLLEYBALL_GAME_SERVER_URL", Server.BaseUrl);
			Environment.SetEnvironmentVariable("VOLLEYBALL_FIREBASE_URL", Server.FirebaseUrl);
			Environment.SetEnvironmentVariable("VOLLEYBALL_CMS_URL", Server.CmsUrl);
		}

		public static int FreePort()
		{
			var l_listener = new TcpListener(IPAddress.Loopback, 0);
			l_listener.Start();
			int l_port = ((IPEndPoint)l_listener.LocalEndpoint).Port;
			l_listener.Stop();
			return l_port;
		}
	}
}

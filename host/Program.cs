// The start: a console program that does the Unity player's part around the game's scripts and no more.
// It sets the engine's stand-in up (data folder, Resources folder, the build's scenes), starts the web-service
// stand-in on 127.0.0.1 and points the game's server settings at it, creates the objects of each scene being
// loaded from the game's own scene classes (SceneObjects), drives the player loop, and prints the log and the
// texts and buttons that the screen shows. Typed commands walk through the game (see Help).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Core.InternalCommunication;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public static class Program
	{
		private const string Help =
			"commands: show | click <button>[#n] | scene <SceneName> | key <KeyCode> | frames <n> | help | quit";

		public static int Main(string[] args)
		{
			bool l_withServer = !args.Contains("--offline");
			string l_data = ArgValue(args, "--data") ?? Path.Combine(Directory.GetCurrentDirectory(), "UserData");

			GameServer.Server l_server = null;
			if (l_withServer)
			{
				l_server = new GameServer.Server();
				l_server.Start(FreeLoopbackPort(), 0);
				Environment.SetEnvironmentVariable("VOLLEYBALL_GAME_SERVER_URL", l_server.BaseUrl);
				Environment.SetEnvironmentVariable("VOLLEYBALL_FIREBASE_URL", l_server.FirebaseUrl);
				Console.WriteLine("[host] web-service stand-in at " + l_server.BaseUrl);
			}
			else
			{
				Console.WriteLine("[host] no web service: the game logs in offline");
			}

			EngineHost.DataFolder = l_data;
			SceneObjects.Install();
			SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[host] scene loaded: " + scene.name + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
			SceneManager.LoadScene((int)SceneName.Initialization);
			Run(() => SceneManager.GetActiveScene().name == SceneName.MainMenu.ToString(), 15000);
			// The menu's first frames load what its panels need (the save list's record prefab) before a command comes.
			Run(() => false, 500);
			Show();

			Console.WriteLine(Help);
			string l_line;
			while (!EngineHost.QuitRequested && (l_line = Console.ReadLine()) != null)
			{
				if (!Execute(l_line.Trim()))
				{
					break;
				}
			}

			l_server?.Stop();
			return 0;
		}

		private static bool Execute(string line)
		{
			if (line.Length == 0)
			{
				return true;
			}
			string[] l_parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string l_argument = l_parts.Length > 1 ? l_parts[1].Trim() : "";
			switch (l_parts[0])
			{
				case "quit":
				case "exit":
					return false;
				case "help":
					Console.WriteLine(Help);
					return true;
				case "show":
					Show();
					return true;
				case "frames":
					Run(() => false, int.TryParse(l_argument, out int l_ms) ? l_ms : 500);
					Show();
					return true;
				case "click":
					Click(l_argument);
					return true;
				case "scene":
					if (Enum.TryParse(l_argument, true, out SceneName l_scene))
					{
						CoreGameEventsManager.Publish(null, new SceneChangeEvent(l_scene));
						Settle();
					}
					else
					{
						Console.WriteLine("[host] no scene named " + l_argument + ": " + string.Join(", ", Enum.GetNames(typeof(SceneName))));
					}
					return true;
				case "key":
					if (Enum.TryParse(l_argument, true, out KeyCode l_key))
					{
						EngineHost.KeyDown(l_key);
						EngineHost.Step();
						EngineHost.KeyUp(l_key);
						Settle();
					}
					else
					{
						Console.WriteLine("[host] no key named " + l_argument);
					}
					return true;
				default:
					Console.WriteLine("[host] unknown command. " + Help);
					return true;
			}
		}

		private static void Click(string name)
		{
			// "name#n" clicks the n-th active button of that name (rows made from one prefab share their names).
			int l_skip = 0;
			int l_hash = name.LastIndexOf('#');
			if (l_hash > 0 && int.TryParse(name.Substring(l_hash + 1), out int l_n) && l_n > 0)
			{
				l_skip = l_n - 1;
				name = name.Substring(0, l_hash);
			}
			GameObject l_target = SceneObjects.ActiveObjects()
				.Where(o => o.GetComponent<UnityEngine.UI.Selectable>() != null)
				.Where(o => string.Equals(o.name, name, StringComparison.OrdinalIgnoreCase))
				.Skip(l_skip).FirstOrDefault();
			if (l_target == null)
			{
				Console.WriteLine("[host] no active button named " + name);
				return;
			}
			EngineHost.Click(l_target);
			Settle();
		}

		/// <summary>
		/// Lets the frame's work, scene loads and the network answers it waits on finish.
		/// </summary>
		private static void Settle()
		{
			string l_scene = SceneManager.GetActiveScene().name;
			Run(() => SceneManager.GetActiveScene().name != l_scene, 1500);
			Run(() => false, 300);
			Show();
		}

		/// <summary>
		/// Runs frames of the player loop in real time (so that awaited network calls can answer)
		/// until the condition holds or the time is up.
		/// </summary>
		private static void Run(Func<bool> until, int milliseconds)
		{
			var l_watch = Stopwatch.StartNew();
			while (!until() && l_watch.ElapsedMilliseconds < milliseconds && !EngineHost.QuitRequested)
			{
				EngineHost.Step(1f / 60f);
				System.Threading.Thread.Sleep(2);
			}
		}

		private static void Show()
		{
			Console.WriteLine("==== scene " + SceneManager.GetActiveScene().name + " ====");
			foreach (GameObject l_object in SceneObjects.ActiveObjects())
			{
				var l_text = l_object.GetComponent<UnityEngine.UI.Text>();
				if (l_text != null && !string.IsNullOrEmpty(l_text.text))
				{
					Console.WriteLine("  " + l_object.name + ": " + l_text.text.Replace("\n", " / "));
				}
			}
			var l_buttons = SceneObjects.ActiveObjects()
				.Where(o => o.GetComponent<UnityEngine.UI.Selectable>() != null)
				.Select(o => o.GetComponent<UnityEngine.UI.Selectable>().IsInteractable() ? o.name : o.name + "(locked)")
				.ToArray();
			Console.WriteLine("  buttons: " + (l_buttons.Length == 0 ? "(none)" : string.Join(", ", l_buttons)));
		}

		private static string ArgValue(string[] args, string name)
		{
			int l_index = Array.IndexOf(args, name);
			return l_index >= 0 && l_index + 1 < args.Length ? args[l_index + 1] : null;
		}

		private static int FreeLoopbackPort()
		{
			var l_listener = new TcpListener(IPAddress.Loopback, 0);
			l_listener.Start();
			int l_port = ((IPEndPoint)l_listener.LocalEndpoint).Port;
			l_listener.Stop();
			return l_port;
		}
	}
}

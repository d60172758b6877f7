// The start: a console program that does the Unity player's part around the game's scripts and no more.
// It sets the engine's stand-in up (data folder, Resources folder, the build's scenes), starts the web-service
// stand-in on 127.0.0.1 and points the game's server settings at it (unless VOLLEYBALL_GAME_SERVER_URL already
// names a server, which is then used; with --offline at a closed port), creates the objects of each scene being
// loaded from the game's own scene classes (SceneObjects), drives the player loop, and prints the log and the
// texts, input fields, buttons and opened addresses that the screen shows. Typed commands walk through the game (see Help).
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
		private static int s_shownUrls;

		private const string Help =
			"commands: show | click <button>[#n] | type <field>[#n] <text> | scene <SceneName> | key <KeyCode> | frames <n> | help | quit";

		public static int Main(string[] args)
		{
			bool l_withServer = !args.Contains("--offline");
			string l_data = ArgValue(args, "--data") ?? Path.Combine(Directory.GetCurrentDirectory(), "UserData");

			GameServer.Server l_server = null;
			string l_url = Environment.GetEnvironmentVariable("VOLLEYBALL_GAME_SERVER_URL");
			if (l_withServer && !string.IsNullOrEmpty(l_url))
			{
				// A server already named (e.g. another host's or a standalone stand-in): used, none started.
				Default("VOLLEYBALL_FIREBASE_URL", l_url.TrimEnd('/') + "/" + GameServer.Server.FIREBASE_PREFIX);
				Default("VOLLEYBALL_REMOTE_CONFIG_URL", l_url.TrimEnd('/') + "/" + GameServer.Server.REMOTE_CONFIG_PATH);
				Console.WriteLine("[host] using the web service at " + l_url + " (VOLLEYBALL_GAME_SERVER_URL), database at "
					+ Environment.GetEnvironmentVariable("VOLLEYBALL_FIREBASE_URL") + "; no stand-in started");
			}
			else if (l_withServer)
			{
				l_server = new GameServer.Server();
				l_server.State.Load(GameServer.ServiceState.DataFile);
				l_server.Start(FreeLoopbackPort(), 0);
				Environment.SetEnvironmentVariable("VOLLEYBALL_GAME_SERVER_URL", l_server.BaseUrl);
				Environment.SetEnvironmentVariable("VOLLEYBALL_FIREBASE_URL", l_server.FirebaseUrl);
				Environment.SetEnvironmentVariable("VOLLEYBALL_REMOTE_CONFIG_URL", l_server.RemoteConfigUrl);
				Console.WriteLine("[host] web-service stand-in started at " + l_server.BaseUrl + " with " + GameServer.ServiceState.DataFile);
			}
			else
			{
				// The game's own address is not called: the setting points at a free port of this machine.
				Environment.SetEnvironmentVariable("VOLLEYBALL_GAME_SERVER_URL", "http://127.0.0.1:" + FreeLoopbackPort() + "/");
				Console.WriteLine("[host] no web service: the game logs in offline");
			}

			Default("VOLLEYBALL_CMS_URL", Environment.GetEnvironmentVariable("VOLLEYBALL_GAME_SERVER_URL").TrimEnd('/') + "/" + GameServer.Server.CMS_PATH);
			EngineHost.DataFolder = l_data;
			// The host runs as a development build: the match's pause menu keeps its debug button (README).
			EngineHost.IsDebugBuild = true;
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

		/// <summary>
		/// Runs one typed command; false for quit.
		/// </summary>
		public static bool Execute(string line)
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
				case "type":
					string[] l_typed = l_argument.Split(new[] { ' ' }, 2);
					Type(l_typed[0], l_typed.Length > 1 ? l_typed[1] : "");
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
			GameObject l_target = Find<UnityEngine.UI.Selectable>(name);
			if (l_target == null)
			{
				Console.WriteLine("[host] no active button named " + name);
				return;
			}
			EngineHost.Click(l_target);
			Settle();
		}

		/// <summary>
		/// Types into an input field as a player's keyboard would: selects it, enters the text a character
		/// at a time (replacing what was there) and ends the edit.
		/// </summary>
		private static void Type(string name, string text)
		{
			GameObject l_target = Find<UnityEngine.UI.InputField>(name);
			if (l_target == null)
			{
				Console.WriteLine("[host] no active input field named " + name);
				return;
			}
			var l_field = l_target.GetComponent<UnityEngine.UI.InputField>();
			l_field.Select();
			l_field.text = "";
			for (int l_i = 1; l_i <= text.Length; l_i++)
			{
				l_field.text = text.Substring(0, l_i);
			}
			l_field.DeactivateInputField();
			Settle();
		}

		/// <summary>
		/// The active object of that name with the component; "name#n" is the n-th (rows made from one prefab share their names).
		/// </summary>
		private static GameObject Find<T>(string name) where T : Component
		{
			int l_skip = 0;
			int l_hash = name.LastIndexOf('#');
			if (l_hash > 0 && int.TryParse(name.Substring(l_hash + 1), out int l_n) && l_n > 0)
			{
				l_skip = l_n - 1;
				name = name.Substring(0, l_hash);
			}
			return SceneObjects.ActiveObjects()
				.Where(o => o.GetComponent<T>() != null)
				.Where(o => string.Equals(o.name, name, StringComparison.OrdinalIgnoreCase))
				.Skip(l_skip).FirstOrDefault();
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

		private static int s_shownActivities;

		private static void Show()
		{
			Console.WriteLine("==== scene " + SceneManager.GetActiveScene().name + " ====");
			foreach (GameObject l_object in SceneObjects.ActiveObjects())
			{
				string l_shown = l_object.GetComponent<UnityEngine.UI.Text>()?.text ?? l_object.GetComponent<TMPro.TMP_Text>()?.text ?? l_object.GetComponent<GUIText>()?.text;
				var l_field = l_object.GetComponent<UnityEngine.UI.InputField>();
				if (l_field != null)
				{
					Console.WriteLine("  " + l_object.name + " (input field): [" + l_field.text + "]");
				}
				else if (!string.IsNullOrEmpty(l_shown))
				{
					Console.WriteLine("  " + l_object.name + ": " + l_shown.Replace("\n", " / "));
				}
			}
			var l_buttons = SceneObjects.ActiveObjects()
				.Where(o => o.GetComponent<UnityEngine.UI.Selectable>() != null && o.GetComponent<UnityEngine.UI.InputField>() == null)
				.Select(o => o.GetComponent<UnityEngine.UI.Selectable>().IsInteractable() ? o.name : o.name + "(locked)")
				.ToArray();
			Console.WriteLine("  buttons: " + (l_buttons.Length == 0 ? "(none)" : string.Join(", ", l_buttons)));
			foreach (string l_opened in EngineHost.OpenedUrls.Skip(s_shownUrls))
			{
				Console.WriteLine("  opened address: " + l_opened);
			}
			s_shownUrls = EngineHost.OpenedUrls.Count;
			// What the game hands to the Android device (the share chooser's intent, with the shared text).
			foreach (object l_intent in EngineHost.StartedActivities.Skip(s_shownActivities))
			{
				Console.WriteLine("  started on the device: " + l_intent);
			}
			s_shownActivities = EngineHost.StartedActivities.Count;
		}

		private static void Default(string variable, string value)
		{
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(variable)))
			{
				Environment.SetEnvironmentVariable(variable, value);
			}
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

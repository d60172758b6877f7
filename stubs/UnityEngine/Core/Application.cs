// Stands in for the Unity engine (UnityEngine.CoreModule): Application and its enums. Paths lie under the data
// folder the start sets (EngineHost.DataFolder); Quit and OpenURL are only recorded (EngineHost.QuitRequested,
// EngineHost.OpenedUrls).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public enum SystemLanguage
	{
		English = 10,
		Polish = 27,
		Unknown = 42,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}

	public static class Application
	{
		public static string persistentDataPath { get { return Folder("PersistentData"); } }
		public static string temporaryCachePath { get { return Folder("Cache"); } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static bool isEditor { get { return false; } }
		public static string version { get { return EngineHost.Version; } }
		/// <summary>
		/// This value is only stored here, unlike Unity, where setting it changes the frame rate
		/// the player aims at.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }
		public static NetworkReachability internetReachability { get { return EngineHost.InternetReachability; } }

		public static RuntimePlatform platform
		{
			// Any OS other than Windows or macOS gives LinuxPlayer, so this stub never reports
			// Android or IPhonePlayer.
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					return RuntimePlatform.WindowsPlayer;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
					return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static void Quit() { EngineHost.QuitRequested = true; }

		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); }

		static string Folder(string name)
		{
			string l_path = Path.Combine(EngineHost.DataFolder, name);
			Directory.CreateDirectory(l_path);
			return l_path;
		}
	}
}

// Stands in for the Unity engine: not a Unity type. EngineHost is the control surface of this stand-in for the
// start (host/) and for tests — what the Unity player does around the game's scripts.
//
//   DataFolder               folder holding Application.persistentDataPath ("<DataFolder>/PersistentData"),
//                            temporaryCachePath ("<DataFolder>/Cache") and PlayerPrefs ("<DataFolder>/PlayerPrefs.json");
//                            default "<AppContext.BaseDirectory>/UserData".
//   ResourcesFolder          the folder Resources.Load reads; default "<AppContext.BaseDirectory>/Resources".
//   SetBuildScenes(names)    the build's scenes in build-index order (SceneManager loads by these names/indexes).
//   SceneLoading             Action<Scene> called while a scene loads: the start creates that scene's objects
//                            (new GameObject / AddComponent); they wake after it returns, then sceneLoaded is raised.
//   Step(deltaTime)          runs one frame: pending scene loads, pending destroys, FixedUpdate steps, Start,
//                            Update, coroutines, LateUpdate, end-of-frame coroutines; Time advances by deltaTime.
//   RunFrames(n, deltaTime)  n frames. RunUntil(predicate, maxFrames, deltaTime): frames until predicate is true
//                            (checked before each frame); returns whether it became true.
//   Reset()                  destroys every object and scene and clears time, scenes, events, input and records.
//   Input feeding            KeyDown/KeyUp(KeyCode), MouseButtonDown/MouseButtonUp(button), MousePosition,
//                            SetTouches(params Touch[]), InputString; a press lasts one frame for GetKeyDown/Up.
//   Records                  QuitRequested (Application.Quit), OpenedUrls (Application.OpenURL), Errors (LogError,
//                            LogException and failed asserts), LogToConsole (default true).
//   Settings                 Version, SystemLanguage, InternetReachability, IsDebugBuild, ScreenWidth/ScreenHeight.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		static string s_DataFolder = Path.Combine(AppContext.BaseDirectory, "UserData");

		public static string DataFolder
		{
			get { return s_DataFolder; }
			set
			{
				s_DataFolder = value;
				PlayerPrefs.Unload();
			}
		}

		static string s_ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static string ResourcesFolder
		{
			get { return s_ResourcesFolder; }
			set
			{
				s_ResourcesFolder = value;
				Resources.Unload();
			}
		}

		public static Action<Scene> SceneLoading;

		public static string Version = "1.0";
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool IsDebugBuild;
		public static bool LogToConsole = true;

		public static bool QuitRequested;
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> Errors = new List<string>();

		public static void SetBuildScenes(IEnumerable<string> sceneNamesInIndexOrder)
		{
			SceneManager.s_BuildScenes.Clear();
			SceneManager.s_BuildScenes.AddRange(sceneNamesInIndexOrder);
		}

		public static void Step(float deltaTime = 1f / 60f)
		{
			Engine.Step(deltaTime);
		}

		public static void RunFrames(int frames, float deltaTime = 1f / 60f)
		{
			for (int l_i = 0; l_i < frames; l_i++)
				Step(deltaTime);
		}

		public static bool RunUntil(Func<bool> predicate, int maxFrames = 10000, float deltaTime = 1f / 60f)
		{
			for (int l_i = 0; l_i < maxFrames; l_i++)
			{
				if (predicate())
					return true;
				Step(deltaTime);
			}
			return predicate();
		}

		public static void Reset()
		{
			Engine.Reset();
			SceneManager.ClearEvents();
			Time.Reset();
			PlayerPrefs.Unload();
			Resources.Unload();
			QuitRequested = false;
			OpenedUrls.Clear();
			Errors.Clear();
		}
	}
}

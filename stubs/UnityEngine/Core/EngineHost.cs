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
//   PaceToRealTime           when true, Step sleeps so that game time keeps pace with the wall clock (default false:
//                            frames run as fast as they can).
//   Main thread              the thread that calls SetBuildScenes/Step gets the engine's SynchronizationContext
//                            during each frame: awaits started there continue in the
//                            player loop, and exceptions escaping async void methods are logged.
//   RunFrames(n, deltaTime)  n frames. RunUntil(predicate, maxFrames, deltaTime): frames until predicate is true
//                            (checked before each frame); returns whether it became true.
//   Reset()                  destroys every object and scene and clears time, scenes, events, SceneLoading, input and records.
//   Input feeding            KeyDown/KeyUp(KeyCode), MouseButtonDown/MouseButtonUp(button), MousePosition,
//                            SetTouches(params Touch[]); fed input takes effect at the start of the next frame, a
//                            press or release shows in GetKeyDown/GetKeyUp for that one frame, touches last one frame.
//   Click(gameObject)        a left click on the object: pointer enter, down, up, click, exit to its handlers
//                            (Button.onClick, Toggle, the game's IPointerClickHandler ...).
//   Records                  QuitRequested (Application.Quit), OpenedUrls (Application.OpenURL), StartedActivities (the
//                            intents the Android activity was asked to start, e.g. the share chooser), Errors (LogError,
//                            LogException, failed asserts, exceptions thrown by messages and coroutines),
//                            LogToConsole (default true).
//   Settings                 Version, SystemLanguage, InternetReachability, IsDebugBuild, ScreenWidth/ScreenHeight
//                            (1080 x 1920), LayerNames (the 32 layer names LayerMask uses), StorePrices (the IAP store's
//                            price list: product id -> price, ISO currency code, price string; a product not listed has none).
//   CompletePurchaseForTest  only for a test's own call: the IAP store counts the product as paid.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;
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

		public static int ScreenWidth = 1080;
		public static int ScreenHeight = 1920;
		public static readonly string[] LayerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

		public static readonly Dictionary<string, (decimal Price, string Currency, string PriceString)> StorePrices = new Dictionary<string, (decimal, string, string)>();

		public static bool QuitRequested;
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<object> StartedActivities = new List<object>();
		public static readonly List<string> Errors = new List<string>();     // locked while written: the game logs from other threads too

		public static void SetBuildScenes(IEnumerable<string> sceneNamesInIndexOrder)
		{
			MainThreadContext.Leave(MainThreadContext.Enter());
			SceneManager.s_BuildScenes.Clear();
			SceneManager.s_BuildScenes.AddRange(sceneNamesInIndexOrder);
		}

		// When set, Step waits so that the game's time does not run ahead of the wall clock (for runs that wait on a
		// server: the game's time-outs then mean real seconds).
		public static bool PaceToRealTime;

		static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
		static double s_PacedSeconds;

		public static void Step(float deltaTime = 1f / 60f)
		{
			if (PaceToRealTime)
			{
				s_PacedSeconds = Math.Max(s_PacedSeconds + deltaTime, s_Clock.Elapsed.TotalSeconds - 1.0);
				double l_wait = s_PacedSeconds - s_Clock.Elapsed.TotalSeconds;
				if (l_wait > 0)
					System.Threading.Thread.Sleep(TimeSpan.FromSeconds(l_wait));
			}
			System.Threading.SynchronizationContext l_previous = MainThreadContext.Enter();
			try
			{
				Engine.Step(deltaTime);
			}
			finally
			{
				MainThreadContext.Leave(l_previous);
			}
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

		// Input: a key or mouse button pressed or released, starting with the next frame.
		public static void KeyDown(KeyCode key) { Input.Feed(key, true); }
		public static void KeyUp(KeyCode key) { Input.Feed(key, false); }
		public static void MouseButtonDown(int button) { Input.Feed(KeyCode.Mouse0 + button, true); }
		public static void MouseButtonUp(int button) { Input.Feed(KeyCode.Mouse0 + button, false); }
		public static Vector3 MousePosition { get { return Input.s_MousePosition; } set { Input.s_MousePosition = value; } }

		// The touches Input reports during the next frame only.
		public static void SetTouches(params Touch[] touches) { Input.FeedTouches(touches); }

		// A left click on the object, as the event system sends it: pointer enter, down, up, click, exit, to every
		// handler on the object; a handler's exception is logged. Nothing happens if the object is not active.
		public static void Click(GameObject target)
		{
			if (target == null || !target.activeInHierarchy)
				return;
			PointerEventData l_data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, position = Input.s_MousePosition };
			foreach (IPointerEnterHandler l_h in target.GetComponents<IPointerEnterHandler>())
				Send(() => l_h.OnPointerEnter(l_data));
			foreach (IPointerDownHandler l_h in target.GetComponents<IPointerDownHandler>())
				Send(() => l_h.OnPointerDown(l_data));
			foreach (IPointerUpHandler l_h in target.GetComponents<IPointerUpHandler>())
				Send(() => l_h.OnPointerUp(l_data));
			foreach (IPointerClickHandler l_h in target.GetComponents<IPointerClickHandler>())
				Send(() => l_h.OnPointerClick(l_data));
			foreach (IPointerExitHandler l_h in target.GetComponents<IPointerExitHandler>())
				Send(() => l_h.OnPointerExit(l_data));
		}

		// As the event system does: a handler's exception is logged and the next handler still runs.
		private static void Send(Action handler)
		{
			try { handler(); }
			catch (Exception l_e) { Debug.LogException(l_e); }
		}

		// Only for tests: the store counts the product as paid and hands the purchase to the game's listener.
		// Returns false when the store was not initialized or does not know the product.
		public static bool CompletePurchaseForTest(string productId)
		{
			return UnityEngine.Purchasing.UnityPurchasing.s_Store != null && UnityEngine.Purchasing.UnityPurchasing.s_Store.CompletePurchase(productId);
		}

		public static void Reset()
		{
			Engine.Reset();
			SceneManager.ClearEvents();
			SceneLoading = null;
			Time.Reset();
			PlayerPrefs.Unload();
			Resources.Unload();
			QuitRequested = false;
			OpenedUrls.Clear();
			StartedActivities.Clear();
			lock (Errors)
				Errors.Clear();
			Input.Reset();
			// The IAP store stays: the game initializes it once per process (its container outlives Reset).
		}
	}
}

using System;
using System.Collections.Generic;
using Core.InternalCommunication;
using Development.Logging;
using UnityEngine.SceneManagement;

namespace UI
{
	/// <summary>
	/// Changes scenes for published SceneChangeEvents and SceneUnloadEvents, through the engine's
	/// SceneManager (a scene's name is its SceneName). It keeps the scene history that
	/// SceneName.Back walks back through, and the scene parameters that outlive scene changes.
	/// </summary>
	public static class CoreSceneManager
	{
		private static readonly Dictionary<string, object> _params = new Dictionary<string, object>();
		private static readonly List<SceneName> _history = new List<SceneName>();
		private static bool _subscribed;

		public static bool HaveScenesHistory => _history.Count > 0;

		/// <summary>
		/// The scene the last change came from, which Back returns to; Initialization when there
		/// is no history. Setting it changes where Back goes.
		/// </summary>
		public static SceneName LastSceneName
		{
			get { return HaveScenesHistory ? _history[_history.Count - 1] : SceneName.Initialization; }
			set
			{
				if (HaveScenesHistory)
				{
					_history[_history.Count - 1] = value;
				}
				else
				{
					_history.Add(value);
				}
			}
		}

		public static bool IsCurrentScene(string sceneName)
		{
			return SceneManager.GetActiveScene().name == sceneName;
		}

		/// <summary>
		/// Stores the value under the key, replacing an earlier one.
		/// </summary>
		public static void AddParam(string key, object value)
		{
			_params[key] = value;
		}

		/// <summary>
		/// The value stored under the key, or null.
		/// </summary>
		public static object GetParam(string key)
		{
			return _params.TryGetValue(key, out var l_value) ? l_value : null;
		}

		public static bool ContainsParam(string key)
		{
			return _params.ContainsKey(key);
		}

		public static void RemoveParam(string key)
		{
			_params.Remove(key);
		}

		/// <summary>
		/// Called once by the start (God.Create). Scene changes always run on the main thread,
		/// whichever thread publishes them.
		/// </summary>
		internal static void SubscribeSceneEvents()
		{
			if (_subscribed)
			{
				return;
			}
			_subscribed = true;
			CoreGameEventsManager.Subscribe<SceneChangeEvent>(OnSceneChangeEvent, true);
			CoreGameEventsManager.Subscribe<SceneUnloadEvent>(OnSceneUnloadEvent, true);
		}

		/// <summary>
		/// Back loads the last scene of the history and takes it off. Any other scene is loaded
		/// after the active scene is put in the history (unless the event skips it), also when
		/// the new scene is loaded over it additively.
		/// </summary>
		private static void OnSceneChangeEvent(object sender, EventArgs arg)
		{
			var l_event = (SceneChangeEvent)arg;
			if (l_event.ParamKey != null && l_event.ParamValue != null)
			{
				AddParam(l_event.ParamKey, l_event.ParamValue);
			}

			if (l_event.SceneName == SceneName.Back)
			{
				if (!HaveScenesHistory)
				{
					CoreLogger.Log(sender, "Back asked with no scene history; the scene stays.", LogLevel.Warning);
					return;
				}
				var l_previous = LastSceneName;
				_history.RemoveAt(_history.Count - 1);
				SceneManager.LoadSceneAsync(l_previous.ToString(), LoadSceneMode.Single);
				return;
			}

			if (l_event.ClearHistory)
			{
				_history.Clear();
			}
			if (!l_event.SkipHistory && Enum.TryParse(SceneManager.GetActiveScene().name, out SceneName l_current))
			{
				_history.Add(l_current);
			}
			SceneManager.LoadSceneAsync(l_event.SceneName.ToString(), l_event.Mode);
		}

		/// <summary>
		/// Unloads a scene that was loaded over another one, which takes the scene it was loaded
		/// over off the history again.
		/// </summary>
		private static void OnSceneUnloadEvent(object sender, EventArgs arg)
		{
			var l_event = (SceneUnloadEvent)arg;
			if (HaveScenesHistory)
			{
				_history.RemoveAt(_history.Count - 1);
			}
			SceneManager.UnloadSceneAsync(l_event.Scene.ToString());
		}
	}
}

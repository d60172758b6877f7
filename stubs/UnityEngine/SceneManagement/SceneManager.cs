// Stands in for the Unity engine (UnityEngine.CoreModule, UnityEngine.SceneManagement): Scene, SceneManager and
// AsyncOperation. A load is carried out at the start of the next frame (EngineHost.Step): a Single load destroys
// the loaded scenes' objects (not those kept by DontDestroyOnLoad), then EngineHost.SceneLoading lets the start
// build the new scene's objects; they wake (Awake/OnEnable) once it returns, then sceneLoaded is raised.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		bool m_IsDone;

		public bool isDone { get { return m_IsDone; } }
		/// <summary>
		/// Only 0 or 1 here; in Unity the progress rises in steps while the scene loads.
		/// </summary>
		public float progress { get { return m_IsDone ? 1f : 0f; } }

		public event Action<AsyncOperation> completed
		{
			add
			{
				if (m_IsDone)
					value(this);
				else
					m_Completed += value;
			}
			remove { m_Completed -= value; }
		}

		Action<AsyncOperation> m_Completed;

		internal void Finish()
		{
			m_IsDone = true;
			m_Completed?.Invoke(this);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
	}

	public struct Scene : IEquatable<Scene>
	{
		internal readonly SceneData m_Data;

		internal Scene(SceneData data) { m_Data = data; }

		public int handle { get { return m_Data != null ? m_Data.handle : 0; } }
		public string name { get { return m_Data?.name; } }
		/// <summary>
		/// Built from a fixed folder plus the scene name; Unity returns the scene asset's actual
		/// path from the build settings.
		/// </summary>
		public string path { get { return m_Data == null || m_Data.buildIndex < 0 ? "" : "Assets/Scenes/" + m_Data.name + ".unity"; } }
		public int buildIndex { get { return m_Data != null ? m_Data.buildIndex : -1; } }
		public bool isLoaded { get { return m_Data != null && m_Data.isLoaded; } }

		public bool IsValid() { return m_Data != null; }

		public GameObject[] GetRootGameObjects() { return m_Data != null ? m_Data.roots.ToArray() : new GameObject[0]; }

		public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Data == rhs.m_Data; }
		public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Data != rhs.m_Data; }
		public bool Equals(Scene other) { return m_Data == other.m_Data; }
		public override bool Equals(object other) { return other is Scene l_s && Equals(l_s); }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		internal static readonly List<string> s_BuildScenes = new List<string>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		internal static void ClearEvents()
		{
			sceneLoaded = null;
			sceneUnloaded = null;
			activeSceneChanged = null;
		}

		public static int sceneCount { get { return Engine.s_Scenes.Count; } }

		public static Scene GetActiveScene() { return new Scene(Engine.ActiveScene); }

		public static bool SetActiveScene(Scene scene)
		{
			if (scene.m_Data == null || !scene.m_Data.isLoaded || !Engine.s_Scenes.Contains(scene.m_Data))
				return false;
			SetActive(scene.m_Data);
			return true;
		}

		static void SetActive(SceneData data)
		{
			SceneData l_old = Engine.s_ActiveScene;
			if (l_old == data)
				return;
			Engine.s_ActiveScene = data;
			activeSceneChanged?.Invoke(new Scene(l_old), new Scene(data));
		}

		public static Scene GetSceneAt(int index) { return new Scene(Engine.s_Scenes[index]); }

		public static Scene GetSceneByName(string name)
		{
			foreach (SceneData l_scene in Engine.s_Scenes)
				if (l_scene.name == name)
					return new Scene(l_scene);
			return new Scene(null);
		}

		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
		public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadSceneAsync(sceneBuildIndex, mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			int l_index = s_BuildScenes.IndexOf(sceneName);
			if (l_index < 0)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			return LoadSceneAsync(l_index, mode);
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= s_BuildScenes.Count)
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation l_op = new AsyncOperation();
			// The load waits for the next frame with no way to hold it back; Unity's
			// AsyncOperation.allowSceneActivation has no counterpart in this stub.
			Engine.s_FrameStartActions.Add(() => Load(sceneBuildIndex, mode, l_op));
			return l_op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			if (scene.m_Data == null || !scene.m_Data.isLoaded || Engine.s_Scenes.Count < 2)
				return null;
			AsyncOperation l_op = new AsyncOperation();
			Engine.s_FrameStartActions.Add(() =>
			{
				Unload(scene.m_Data);
				l_op.Finish();
			});
			return l_op;
		}

		static void Unload(SceneData data)
		{
			if (!data.isLoaded)
				return;
			bool l_wasActive = Engine.s_ActiveScene == data;
			Engine.DestroyScene(data);
			if (l_wasActive && Engine.s_ActiveScene != null)
				activeSceneChanged?.Invoke(new Scene(data), new Scene(Engine.s_ActiveScene));
			sceneUnloaded?.Invoke(new Scene(data));
		}

		static void Load(int buildIndex, LoadSceneMode mode, AsyncOperation op)
		{
			SceneData l_oldActive = Engine.s_ActiveScene;
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneData l_old in Engine.s_Scenes.ToArray())
				{
					Engine.DestroyScene(l_old);
					if (!l_old.untitled)
						sceneUnloaded?.Invoke(new Scene(l_old));
				}
			}
			SceneData l_data = new SceneData { name = s_BuildScenes[buildIndex], buildIndex = buildIndex };
			Engine.s_Scenes.Add(l_data);
			if (mode == LoadSceneMode.Single || Engine.s_ActiveScene == null)
				Engine.s_ActiveScene = l_data;
			Engine.s_CreationScene = l_data;
			try
			{
				EngineHost.SceneLoading?.Invoke(new Scene(l_data));
			}
			finally
			{
				Engine.s_CreationScene = null;
			}
			l_data.isLoaded = true;
			foreach (GameObject l_root in l_data.roots.ToArray())
				if (Engine.IsLive(l_root))
					Engine.ActivationChanged(l_root, true);
			if (Engine.s_ActiveScene == l_data && l_oldActive != l_data)
				activeSceneChanged?.Invoke(new Scene(l_oldActive != null && !l_oldActive.untitled ? l_oldActive : null), new Scene(l_data));
			sceneLoaded?.Invoke(new Scene(l_data), mode);
			op.Finish();
		}
	}
}

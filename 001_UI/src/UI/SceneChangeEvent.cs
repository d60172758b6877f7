using Core.InternalCommunication;
using UnityEngine.SceneManagement;

namespace UI
{
	/// <summary>
	/// Asks CoreSceneManager to load the scene named by <see cref="SceneName"/>
	/// (<see cref="UI.SceneName.Back"/>: the previous scene). A non-null key and value are stored
	/// first as a scene parameter (CoreSceneManager.AddParam) for the new scene to read.
	/// </summary>
	public class SceneChangeEvent : CoreGameEvent
	{
		public SceneName SceneName { get; }

		public string ParamKey { get; }

		public object ParamValue { get; }

		public LoadSceneMode Mode { get; }

		/// <summary>
		/// The scene history is emptied before the change, so nothing before it can be gone back
		/// to.
		/// </summary>
		public bool ClearHistory { get; }

		/// <summary>
		/// The scene being left is not put in the history, so going back skips it.
		/// </summary>
		public bool SkipHistory { get; }

		public SceneChangeEvent(SceneName sceneName, string paramKey = null, object paramValue = null,
			LoadSceneMode mode = LoadSceneMode.Single, bool clearHistory = false, bool skipHistory = false)
		{
			SceneName = sceneName;
			ParamKey = paramKey;
			ParamValue = paramValue;
			Mode = mode;
			ClearHistory = clearHistory;
			SkipHistory = skipHistory;
		}
	}
}

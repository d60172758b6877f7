using System;
using ClientNetworkLayer;
using Core.DI;
using Core.InternalCommunication;
using Saveable;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI.Initialization
{
	/// <summary>
	/// The game's start in scene 0. It is a plain behaviour because the Core container does not
	/// exist before it: it builds the container, points the saves at persistentDataPath, logs in
	/// (offline when the web service can't be reached) and opens the main menu once the login
	/// is finalized; the start scene stays out of the scene history.
	/// </summary>
	public class InitializationSceneManager : MonoBehaviour
	{
		private const float LOGIN_TIMEOUT_SECONDS = 5f;

		private void Awake()
		{
			God.Create();
			GameSaver.InitializePersistentDataPath();
			CoreGameEventsManager.Subscribe<LoginFinalizeEvent>(OnLoginFinalized);
			God.PrayFor<LoginHelper>().Login(LOGIN_TIMEOUT_SECONDS);
		}

		private void OnLoginFinalized(object sender, EventArgs arg)
		{
			CoreGameEventsManager.Unsubscribe<LoginFinalizeEvent>(OnLoginFinalized);
			CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.MainMenu, null, null, LoadSceneMode.Single, false, true));
		}
	}
}

using System;
using ClientNetworkLayer;
using Core.DI;
using Core.InternalCommunication;
using Saveable;
using UnityEngine;
using UnityEngine.SceneManagement;
using VolleyballChampionshipsMultiCommonTypes;

namespace UI.Initialization
{
	/// <summary>
	/// The game's start in scene 0. It is a plain behaviour because the Core container does not
	/// exist before it: it builds the container, points the saves at persistentDataPath, logs in
	/// (offline when the web service can't be reached) and opens the main menu once the login
	/// is finalized; the start scene stays out of the scene history. It also registers 002's
	/// formatters, which the multiplayer client needs to read and write its messages.
	/// </summary>
	public class InitializationSceneManager : MonoBehaviour
	{
		private const float LOGIN_TIMEOUT_SECONDS = 5f;

		private void Awake()
		{
			God.Create();
			new ZeroFormatterTypesInitializer().RegisterTypes();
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

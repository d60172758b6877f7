/*
 * Runs the game's start twice through the engine host and expects the main menu both times. The
 * first run is online: the shared test server gains one player and the client gets a non-zero id.
 * The second run stops the server: the id stays 0 and the multiplayer button is disabled. The
 * finally block restarts the server on its old port for later tests.
 */
using System;
using System.IO;
using System.Linq;
using ClientNetworkLayer.Logic;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	[Collection("Game")]
	public class StartTests
	{
		/// <summary>
		/// Scene 0 builds the container, logs in and opens the main menu: online against the stand-in (the
		/// server hands out the player's id), then offline when the service can't be reached (no multiplayer then).
		/// </summary>
		[Fact]
		public void TheStartReachesTheMainMenuOnlineAndOffline()
		{
			EngineHost.Reset();
			EngineHost.DataFolder = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
			Host.SceneObjects.Install();
			// Counted first, so the check below sees exactly the one player this login added.
			int l_players = TestServer.Server.State.Players.Count;
			// Reset so that a non-zero id afterwards can only come from this login.
			ClientCache.MyNetworkId = 0;

			Assert.True(StartsToMainMenu());
			Assert.Equal(l_players + 1, TestServer.Server.State.Players.Count);
			Assert.NotEqual(0, ClientCache.MyNetworkId);

			// The container keeps the address it was built with, so the server must come back on
			// this same port.
			int l_port = TestServer.Server.Port;
			TestServer.Server.Stop();
			try
			{
				ClientCache.MyNetworkId = 0;
				UI.MainMenu.ServerInfoHolder.Info = null;
				Assert.True(StartsToMainMenu());
				Assert.Equal(0, ClientCache.MyNetworkId);
				Assert.False(Host.SceneObjects.ActiveObjects().First(o => o.name == "multiButton").GetComponent<UnityEngine.UI.Button>().interactable);
			}
			finally
			{
				TestServer.Server.Start(l_port);
				EngineHost.SceneLoading = null;
			}
		}

		private static bool StartsToMainMenu()
		{
			SceneManager.LoadScene((int)SceneName.Initialization);
			EngineHost.Step();
			Assert.Equal(SceneName.Initialization.ToString(), SceneManager.GetActiveScene().name);
			// Waits in real time, not in frames, because the login waits on the network.
			var l_deadline = DateTime.UtcNow.AddSeconds(20);
			while (SceneManager.GetActiveScene().name != SceneName.MainMenu.ToString() && DateTime.UtcNow < l_deadline)
			{
				EngineHost.Step();
				System.Threading.Thread.Sleep(2);
			}
			return SceneManager.GetActiveScene().name == SceneName.MainMenu.ToString();
		}
	}
}

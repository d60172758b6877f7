using System;
using System.Linq;
using Core.DI;
using Saveable;
using UI;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;
using VolleyballChampionshipsMultiWebServiceProvider.Requests;
using Xunit;

namespace Tests
{
	/// <summary>
	/// J9: the online quick match from the main menu. The game is one client (the start's container and scenes); the
	/// other player is a raw 002-protocol client (MatchServerTests.Player), as the container is one per process. The
	/// match server stand-in is published at the web service, as a match server publishes itself.
	/// </summary>
	[Collection("Game")]
	public class MultiJobsTests : IDisposable
	{
		private readonly GameServer.MatchServer _matchServer = new GameServer.MatchServer();
		private PublishServerStateRequest _published;

		public MultiJobsTests()
		{
			_matchServer.Start(0);
			_published = new PublishServerStateRequest("test", ServerState.Available, "127.0.0.1", "127.0.0.1", _matchServer.Port);
			TestServer.Server.State.PublishServer(_published);
		}

		public void Dispose()
		{
			_published.State = ServerState.Close;
			TestServer.Server.State.PublishServer(_published);
			God.PrayFor<ClientNetworkLayer.Types.INetworkClientWorker>().Dispose();
			_matchServer.Stop();
			MenuWalk.CloseOpenPopups();
			EngineHost.Reset();
			EngineHost.SceneLoading = null;
		}

		/// <summary>
		/// Multi → a team → the waiting room shows the other player; both ready → GameMultiplayer with the two teams;
		/// the other player leaves → the main menu.
		/// </summary>
		[Fact]
		public void TwoPlayersMeetGetReadyAndPlayUntilOneLeaves()
		{
			MenuWalk.StartToMainMenu();
			God.PrayFor<StoreAssets>().Pr_Stars = 1000;
			Assert.True(MenuWalk.RunUntil(() => Host.SceneObjects.ActiveObjects().Any(o => o.name == "multiButton" && o.GetComponent<UnityEngine.UI.Button>().interactable)));
			MenuWalk.Click("multiButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.SelectTeamMulti.ToString() && MenuWalk.Texts().Count > 3));
			MenuWalk.Click("slotButton", 2);
			MenuWalk.Run(500);
			MenuWalk.Click(Host.SceneObjects.ActiveObjects().Any(o => o.name == "unlockButton") ? "unlockButton" : "chooseButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.WaitingForSecondPlayer.ToString()));
			int l_myTeam = God.PrayFor<Multi.MultiplayerMatchCache>().ChosenTeamId;

			using var l_other = new MatchServerTests.Player(God.PrayFor<VolleyballChampionshipsMultiWebServiceProvider.WebServiceProvider>().GetServer().Result.Value);
			Assert.Equal(ConfirmationRequest.ConformationState.ConfirmationAccepted, l_other.Join(5, "Other"));
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Texts().Contains("Other")));
			MenuWalk.Click("readyButton");
			l_other.Send(new MatchChangeReadyStatusRequest(true), (byte)MatchChangeReadyStatusRequest.REQUEST_IDENTIFIER);
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.GameMultiplayer.ToString()));
			var l_match = MenuWalk.Value(God.PrayFor<GameSaveManager>().CurrentCompetition).MatchData;
			Assert.Equal((l_myTeam, 5), (l_match.TeamDownId, l_match.TeamUpId));

			l_other.Dispose();
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.MainMenu.ToString()));
		}
	}
}

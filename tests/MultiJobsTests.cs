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
	/// The online quick match from the main menu. The game is one client (the start's container and scenes); the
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
		/// Multi → the team in front → the waiting room shows the other player; both ready → GameMultiplayer with the two teams;
		/// a pause asked here stops both and resumes both; the other player leaves → the main menu, which shows the
		/// disconnection popup asked for on the way.
		/// </summary>
		[Fact]
		public void TwoPlayersMeetGetReadyPlayPauseAndOneLeaves()
		{
			using MatchServerTests.Player l_other = WalkToPause();
			MenuWalk.Click("continueButton");
			Assert.False(l_other.WaitFor<PauseStartStopRequest>(NetworkRequestId.PauseStartStop).Active);
			Assert.True(MenuWalk.RunUntil(() => Time.timeScale == 1f));

			l_other.Dispose();
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.MainMenu.ToString() && MenuWalk.Texts().Contains("Server disconnected")));
		}

		/// <summary>
		/// The other player's pause, asked for soon after this one's was resumed early, counts its 30 s down once a second.
		/// </summary>
		[Fact]
		public void ASecondPauseAfterAnEarlyResumeCountsDownOnceASecond()
		{
			using MatchServerTests.Player l_other = WalkToPause();
			MenuWalk.Click("continueButton");
			Assert.False(l_other.WaitFor<PauseStartStopRequest>(NetworkRequestId.PauseStartStop).Active);
			Assert.True(MenuWalk.RunUntil(() => Time.timeScale == 1f));

			l_other.Send(new PauseRequest(true, 0, -1), PauseRequest.REQUEST_IDENTIFIER);
			PauseRequest l_pause = l_other.WaitFor<PauseRequest>(NetworkRequestId.Pause);
			l_other.Send(new PauseReadyConfirmationRequest(l_pause.PauseId), PauseReadyConfirmationRequest.REQUEST_IDENTIFIER);
			Assert.True(MenuWalk.RunUntil(() => Time.timeScale == 0f));
			for (int l_frame = 0; l_frame < 330; l_frame++)
			{
				EngineHost.Step();
			}
			Assert.Contains("25s", MenuWalk.Texts());
		}

		/// <summary>
		/// Save and close in the pause of the networked match (the rules know it is one) closes the connection: the other
		/// player gets the disconnection, and this one is back in the menu.
		/// </summary>
		[Fact]
		public void LeavingFromThePauseDisconnectsTheOtherPlayer()
		{
			using MatchServerTests.Player l_other = WalkToPause();
			MenuWalk.Click("saveAndCloseButton");
			l_other.WaitFor<DisconnectionRequest>(NetworkRequestId.Disconnection);
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.MainMenu.ToString()));
		}

		/// <summary>
		/// The game walks from the menu into the match against the other player (a raw client), and asks for a pause at
		/// the first serve; both confirm it and it stops the game.
		/// </summary>
		private static MatchServerTests.Player WalkToPause()
		{
			MenuWalk.StartToMainMenu();
			God.PrayFor<StoreAssets>().Pr_Stars = 1000;
			Assert.True(MenuWalk.RunUntil(() => Host.SceneObjects.ActiveObjects().Any(o => o.name == "multiButton" && o.GetComponent<UnityEngine.UI.Button>().interactable)));
			MenuWalk.Click("multiButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.SelectTeamMulti.ToString() && MenuWalk.Texts().Count > 3));
			MenuWalk.Click(Host.SceneObjects.ActiveObjects().Any(o => o.name == "unlockButton") ? "unlockButton" : "chooseButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.WaitingForSecondPlayer.ToString()));
			int l_myTeam = God.PrayFor<Multi.MultiplayerMatchCache>().ChosenTeamId;

			var l_other = new MatchServerTests.Player(God.PrayFor<VolleyballChampionshipsMultiWebServiceProvider.WebServiceProvider>().GetServer().Result.Value);
			Assert.Equal(ConfirmationRequest.ConformationState.ConfirmationAccepted, l_other.Join(5, "Other"));
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Texts().Contains("Other")));
			MenuWalk.Click("readyButton");
			l_other.Send(new MatchChangeReadyStatusRequest(true), (byte)MatchChangeReadyStatusRequest.REQUEST_IDENTIFIER);
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.GameMultiplayer.ToString()));
			var l_match = MenuWalk.Value(God.PrayFor<GameSaveManager>().CurrentCompetition).MatchData;
			Assert.Equal((l_myTeam, 5), (l_match.TeamDownId, l_match.TeamUpId));

			l_other.Send(new ContendersInitiatedRequest(), ContendersInitiatedRequest.REQUEST_IDENTIFIER);
			Func<GameObject> l_pauseButton = () => Host.SceneObjects.ActiveObjects().FirstOrDefault(o => o.name == "pauseButton" && o.transform.parent.name == "PauseManagerMulti");
			Assert.True(MenuWalk.RunUntil(() => l_pauseButton() != null, 10000));
			// Once a team's serve starts (the game's own when the match's seed makes it serve first), its crosshair is made.
			var l_rules = God.PrayFor<Rules.GameRules>();
			MenuWalk.RunUntil(() => l_rules.TeamDown.GamePlayController.Serve.Working || l_rules.TeamUp.GamePlayController.Serve.Working, 2000);
			Assert.DoesNotContain(EngineHost.Errors, e => e.Contains("NullReferenceException"));
			EngineHost.Click(l_pauseButton());
			PauseRequest l_pause = l_other.WaitFor<PauseRequest>(NetworkRequestId.Pause);
			l_other.Send(new PauseReadyConfirmationRequest(l_pause.PauseId), PauseReadyConfirmationRequest.REQUEST_IDENTIFIER);
			Assert.True(MenuWalk.RunUntil(() => Time.timeScale == 0f && MenuWalk.Texts().Any(t => t.EndsWith("Continue the match"))));
			Assert.True(l_other.WaitFor<PauseStartStopRequest>(NetworkRequestId.PauseStartStop).Active);
			return l_other;
		}
	}
}

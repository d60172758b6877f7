/*
 * Checks the client side of server requests. GenericClientRequestHandler picks a handler by the
 * request's identifier byte. That handler publishes its event through CoreMainThreadActionsQueue
 * rather than at once, so the event only arrives on the next engine step. The constructor resets
 * the host, creates the container and registers the formatters that the serialization needs.
 */
using System;
using System.Collections.Generic;
using ClientNetworkLayer.Logic;
using ClientNetworkLayer.Requests;
using ClientNetworkLayer.Requests.Handlers;
using Core;
using Core.DI;
using Core.InternalCommunication;
using Legacy.TeamsAndContenders;
using Legacy.TeamsAndContenders.Stats;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;
using Xunit;

namespace Tests
{
	[Collection("Game")]
	public class NetworkTests
	{
		public NetworkTests()
		{
			EngineHost.Reset();
			God.Create();
			// The game's start registers 002's formatters before any request travels.
			new ZeroFormatterTypesInitializer().RegisterTypes();
		}

		[Fact]
		public void ServerRequestReachesTheEventOfItsIdentifierOnTheMainThread()
		{
			var l_mainThread = God.PrayFor<CoreMainThreadActionsQueue>();
			var l_outgoing = new OutgoingClientRequestsQueue();
			// The net-touch handler is registered alongside, so the test also proves a request
			// reaches only the handler of its own identifier.
			var l_dispatcher = new GenericClientRequestHandler(new ClientRequestHandlersDictionary(
				new List<IClientRequestHandler>
				{
					new BallTouchedNetPreviousRequestHandler(l_mainThread, l_outgoing),
					new ChallengeJudgeDecisionRequestHandler(l_mainThread, l_outgoing),
				}));

			ChallengeJudgeDecisionRequestEvent l_decision = null;
			int l_netTouches = 0;
			EventHandler l_onDecision = (sender, arg) => l_decision = (ChallengeJudgeDecisionRequestEvent) arg;
			EventHandler l_onNetTouch = (sender, arg) => l_netTouches++;
			CoreGameEventsManager.Subscribe<ChallengeJudgeDecisionRequestEvent>(l_onDecision);
			CoreGameEventsManager.Subscribe<BallTouchedNetPreviousRequestEvent>(l_onNetTouch);
			// Subscriptions go through the static CoreGameEventsManager, so the finally removes
			// them whatever the asserts do.
			try
			{
				// The identifier byte is the request struct's own, as the server sends it.
				var l_request = new NetworkRequest(ChallengeJudgeDecisionRequest.REQUEST_IDENTIFIER,
					ZeroFormatterSerializer.Serialize(new ChallengeJudgeDecisionRequest(7, 3)));
				l_dispatcher.HandleServerRequest(ref l_request);

				// Nothing is published yet: the handler has only queued the work.
				Assert.Null(l_decision);
				EngineHost.Step();

				Assert.NotNull(l_decision);
				// The values 7 and 3 come through serialization and deserialization unchanged.
				Assert.Equal(7, l_decision.Request.LastScoredTeamPointId);
				Assert.Equal(3, l_decision.Request.JudgeDecisionPointType);
				Assert.Equal(0, l_netTouches);
			}
			finally
			{
				CoreGameEventsManager.Unsubscribe<ChallengeJudgeDecisionRequestEvent>(l_onDecision);
				CoreGameEventsManager.Unsubscribe<BallTouchedNetPreviousRequestEvent>(l_onNetTouch);
			}
		}
	}
}

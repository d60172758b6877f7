/*
 * Announces that a team scored a set by publishing TeamScoredSetRequestEvent from the main-thread
 * queue; the request's data is not read.
 */
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using Match.InGameEvents;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
	[CoreRegister]
    [RequestHandler((byte) NetworkRequestId.TeamScoredSet)]
    public class TeamScoredSetRequestHandler : ClientRequestHandler
    {
        public TeamScoredSetRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
            OutgoingClientRequestsQueue outgoingClientRequests)
            : base(mainThreadActionsQueue, outgoingClientRequests)
        {
        }

        public override void Handle(ref NetworkRequest request)
        {
            // Logged at EditorInfo level when Handle runs, which is before the event itself is
            // published.
            CoreLogger.Log(this, "TeamScoredSetRequestHandler", LogLevel.EditorInfo);
            
            MainThreadActionsQueue.Enqueue(() =>
            {
                CoreGameEventsManager.Publish(this, new TeamScoredSetRequestEvent());
            });
        }
    }
}

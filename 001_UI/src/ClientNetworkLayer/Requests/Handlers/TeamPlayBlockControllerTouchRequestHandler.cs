/*
 * Forwards a block controller touch from the server as TeamPlayBlockControllerTouchRequestEvent
 * through the main-thread queue.
 */
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Legacy.TeamsAndContenders;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
    [CoreRegister]
    [RequestHandler((byte) NetworkRequestId.TeamPlayBlockControllerTouch)]
    public class TeamPlayBlockControllerTouchRequestHandler : ClientRequestHandler
    {
        /// <summary>
        /// Needs no dependencies beyond the two queues it passes to the base class.
        /// </summary>
        public TeamPlayBlockControllerTouchRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
            OutgoingClientRequestsQueue outgoingClientRequests)
            : base(mainThreadActionsQueue, outgoingClientRequests)
        {
        }

        public override void Handle(ref NetworkRequest request)
        {
            // Deserialized here because the ref parameter cannot be captured; the queued action
            // holds only this object and publishes it unchanged.
            var req = ZeroFormatterSerializer.Deserialize<TeamPlayBlockControllerTouchRequest>(request.Data);
            
            MainThreadActionsQueue.Enqueue(() =>
            {
                CoreGameEventsManager.Publish(this, new TeamPlayBlockControllerTouchRequestEvent(req));
            });
            
        }
    }
}

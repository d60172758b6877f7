/*
 * Forwards a MoveContenderToPosition request from the server unchanged as
 * MoveContenderToPositionRequestEvent, publishing it through the main-thread queue.
 */
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Legacy.TeamsAndContenders;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
    [CoreRegister]
    [RequestHandler((byte) NetworkRequestId.MoveContenderToPosition)]
    public class MoveContenderToPositionRequestHandler : ClientRequestHandler
    {
        public MoveContenderToPositionRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
            ClientNetworkLayer.Logic.OutgoingClientRequestsQueue outgoingClientRequests)
            : base(mainThreadActionsQueue, outgoingClientRequests)
        {
        }

        public override void Handle(ref NetworkRequest request)
        {
            // A lambda cannot capture the ref parameter, so the data is deserialized here and only
            // the resulting object goes into the queued action.
            var req = ZeroFormatterSerializer.Deserialize<MoveContenderToPositionRequest>(request.Data);

            MainThreadActionsQueue.Enqueue(() =>
            {
                CoreGameEventsManager.Publish(this, new MoveContenderToPositionRequestEvent(req));
            });
            
        }
    }
}

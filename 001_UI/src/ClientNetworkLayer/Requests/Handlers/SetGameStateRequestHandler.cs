/*
 * Forwards a SetGameState request from the server as SetGameStateRequestEvent on the main-thread
 * queue.
 */
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
	[CoreRegister]
    [RequestHandler((byte) NetworkRequestId.SetGameState)]
    public sealed class SetGameStateRequestHandler : ClientRequestHandler
    {
        public SetGameStateRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue, OutgoingClientRequestsQueue outgoingClientRequests)
            : base(mainThreadActionsQueue, outgoingClientRequests)
        {
        }

        public override void Handle(ref NetworkRequest request)
        {
            // Logs at EditorInfo level, then deserializes before queuing, because the ref
            // parameter cannot be captured by the lambda.
            CoreLogger.Log(this, "SetGameStateRequestHandler", LogLevel.EditorInfo);
            var req = ZeroFormatterSerializer.Deserialize<SetGameStateRequest>(request.Data);
            MainThreadActionsQueue.Enqueue(() =>
            {
                // The deserialized request is handed to the event as it is, without any of its
                // fields being read here.
                CoreGameEventsManager.Publish(this, new SetGameStateRequestEvent((SetGameStateRequest)req));
            });
        }
    }
}

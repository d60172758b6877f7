/*
 * Forwards touch user info from the server as TouchUserInfoRequestEvent, logging at EditorInfo
 * level and publishing through the main-thread queue.
 */
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using Legacy.TeamsAndContenders;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
    [CoreRegister]
    [RequestHandler((byte) NetworkRequestId.TouchUserInfo)]
    public class TouchUserInfoRequestHandler : ClientRequestHandler
    {
        public TouchUserInfoRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
            ClientNetworkLayer.Logic.OutgoingClientRequestsQueue outgoingClientRequests) : base(mainThreadActionsQueue,
            outgoingClientRequests)
        {
        }

        public override void Handle(ref NetworkRequest request)
        {
            CoreLogger.Log(this, "TouchUserInfoRequestHandler", LogLevel.EditorInfo);
            // Deserialized before queuing since the ref parameter can't be captured; the queued
            // action carries only this request object into the event.
            var req = ZeroFormatterSerializer.Deserialize<TouchUserInfoRequest>(request.Data);
            MainThreadActionsQueue.Enqueue(() =>
            {
                CoreGameEventsManager.Publish(this, new TouchUserInfoRequestEvent(req));
            });
        }
    }
}

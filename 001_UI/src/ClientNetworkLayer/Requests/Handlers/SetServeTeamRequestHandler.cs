/*
 * Forwards the serving team sent by the server as SetServeTeamRequestEvent, published on the
 * main-thread queue after an EditorInfo log line.
 */
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using Rules;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
    [CoreRegister]
    [RequestHandler((byte) NetworkRequestId.SetServeTeam)]
    public class SetServeTeamRequestHandler : ClientRequestHandler
    {
        public SetServeTeamRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue, OutgoingClientRequestsQueue outgoingClientRequests)
            : base(mainThreadActionsQueue, outgoingClientRequests)
        {
        }

        public override void Handle(ref NetworkRequest request)
        {
            CoreLogger.Log(this, "SetServeTeamRequestHandler", LogLevel.EditorInfo);
            // Deserialized in Handle, since a lambda cannot capture the ref parameter.
            var req = ZeroFormatterSerializer.Deserialize<SetServeTeamRequest>(request.Data);
           
            MainThreadActionsQueue.Enqueue(() =>
            {
                // The request is wrapped whole; this handler reads none of its fields and keeps no
                // state of its own.
                CoreGameEventsManager.Publish(this, new SetServeTeamRequestEvent(req));
            });
        }
    }
}

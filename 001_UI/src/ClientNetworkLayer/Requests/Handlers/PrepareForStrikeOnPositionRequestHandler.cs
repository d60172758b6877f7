/*
 * Passes a prepare-for-strike-on-position request to the game as an event, marking whether it
 * belongs to this client's player.
 */
using ClientNetworkLayer.Logic;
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
    [RequestHandler((byte) NetworkRequestId.PrepareForStrikeOnPosition)]
    public class PrepareForStrikeOnPositionRequestHandler : ClientRequestHandler
    {
        public PrepareForStrikeOnPositionRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
            OutgoingClientRequestsQueue outgoingClientRequests) :
            base(mainThreadActionsQueue, outgoingClientRequests)
        {
        }

        public override void Handle(ref NetworkRequest request)
        {
            // Logged at EditorInfo level on every call, before deserializing.
            CoreLogger.Log(this, "PrepareForStrikeOnPositionRequestHandler", LogLevel.EditorInfo);
            var req = ZeroFormatterSerializer.Deserialize<PrepareForStrikeOnPositionRequest>(request.Data);
            MainThreadActionsQueue.Enqueue(() =>
            {
                // The whole request goes into the event along with the ownership flag, which
                // compares ids when the queued action runs.
                CoreGameEventsManager.Publish(this,
                    new PrepareForStrikeOnPositionRequestEvent(ClientCache.MyNetworkId == req.PlayerNetworkId, req));
            });
        }
    }
}

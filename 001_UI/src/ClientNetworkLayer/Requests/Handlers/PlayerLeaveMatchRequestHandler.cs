/*
 * Shows a disconnect popup when the server reports that the other player left the match; the
 * request's data is never read.
 */
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using UI.Popups;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
    [CoreRegister]
    [RequestHandler((byte) NetworkRequestId.PlayerLeaveMatch)]
    public class PlayerLeaveMatchRequestHandler : ClientRequestHandler
    {
        public PlayerLeaveMatchRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
            OutgoingClientRequestsQueue outgoingClientRequests) : base(mainThreadActionsQueue, outgoingClientRequests)
        {
        }

        public override void Handle(ref NetworkRequest request)
        {
            MainThreadActionsQueue.Enqueue(() =>
            {
                // Published from the main-thread queue with the positive option and fixed title
                // and message text.
                CoreGameEventsManager.Publish(this, new ShowPopupEvent(PopupOptions.Positive, "Disconnected", "Second player leave the game"));
            });
        }
    }
}

/*
 * Turns a touch or mouse input received from the network into a MouseInputEvent published from the
 * main-thread queue.
 */
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Multi;
using Touches;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
    [CoreRegister]
    [RequestHandler((byte) NetworkRequestId.MouseTouch)]
    public class MouseTouchRequestHandler : ClientRequestHandler
    {
        private readonly MultiplayerMatchCache _multiplayerMatchCache;
        public MouseTouchRequestHandler(
            MultiplayerMatchCache multiplayerMatchCache,
            CoreMainThreadActionsQueue mainThreadActionsQueue, OutgoingClientRequestsQueue outgoingClientRequests)
            : base(mainThreadActionsQueue, outgoingClientRequests)
        {
            _multiplayerMatchCache = multiplayerMatchCache;
        }

        public override void Handle(ref NetworkRequest request)
        {
            var req = ZeroFormatterSerializer.Deserialize<MouseTouchRequest>(request.Data);
            MainThreadActionsQueue.Enqueue(() =>
            {
                // IsDown and the comparison with ClientCache.MyNetworkId run when the queued
                // action executes, so they use the cache as it stands then; the last argument is
                // true only when the input carries this client's own player id.
                CoreGameEventsManager.Publish(this, new MouseInputEvent(req, _multiplayerMatchCache.IsDown(req.PlayerNetworkId), ClientNetworkLayer.Logic.ClientCache.MyNetworkId == req.PlayerNetworkId));

            });
        }
    }
}

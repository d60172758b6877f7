/*
 * Stores the full match sent by the server in MultiplayerMatchCache at once, and publishes
 * MatchIsFullRequestEvent with the whole request after a pause. The cache update happens inside
 * Handle, while the event waits on the queued iterator.
 */
using System.Collections;
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Multi;
using UI.WaitingForSecondPlayer;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
    [CoreRegister]
    [RequestHandler((byte) NetworkRequestId.MatchIsFull)]
    public class MatchIsFullRequestHandler : ClientRequestHandler
    {
        private readonly MultiplayerMatchCache _multiplayerMatchCache;

        public MatchIsFullRequestHandler(MultiplayerMatchCache multiplayerMatchCache,
            CoreMainThreadActionsQueue mainThreadActionsQueue, OutgoingClientRequestsQueue outgoingClientRequests) :
            base(mainThreadActionsQueue, outgoingClientRequests)
        {
            _multiplayerMatchCache = multiplayerMatchCache;
        }

        public override void Handle(ref NetworkRequest request)
        {
            var req = ZeroFormatterSerializer.Deserialize<MatchIsFullRequest>(request.Data);
            _multiplayerMatchCache.CurrentMatch = req.Match;

            MainThreadActionsQueue.Enqueue(PublishWithDelay(req));
        }

        private IEnumerator PublishWithDelay(MatchIsFullRequest req)
        {
            // Unity's WaitForSeconds counts scaled game time, so the event comes two or more
            // seconds after the iterator starts running.
            yield return new UnityEngine.WaitForSeconds(2);
            CoreGameEventsManager.Publish(this, new MatchIsFullRequestEvent(req));
        }
    }
}

/*
 * Publishes a parameterless TakeChallengeRequestEvent from the main-thread queue whenever the
 * server sends TakeChallenge; the request data is ignored.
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
    [RequestHandler((byte) NetworkRequestId.TakeChallenge)]
    public class TakeChallengeRequestHandler : ClientRequestHandler
    {
        public TakeChallengeRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
            OutgoingClientRequestsQueue outgoingClientRequests) : base(mainThreadActionsQueue, outgoingClientRequests)
        {
        }

        public override void Handle(ref NetworkRequest request)
        {
            MainThreadActionsQueue.Enqueue(() =>
            {
                // A new event object is created for each request, so every received TakeChallenge
                // produces one publish.
                CoreGameEventsManager.Publish(this, new TakeChallengeRequestEvent());
            });
        }
    }
}

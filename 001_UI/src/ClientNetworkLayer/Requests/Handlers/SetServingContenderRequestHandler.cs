/*
 * Handles the set-serving-contender request: the payload is deserialized on the receiving thread,
 * then a main-thread action publishes the serving change and, when the serving team is the locally
 * chosen team, a timeout-counter event with true.
 */
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using Legacy.TeamsAndContenders;
using Multi;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
    [RequestHandler((byte)NetworkRequestId.SetServingContender)]
    [CoreRegister]
    public sealed class SetServingContenderRequestHandler : ClientRequestHandler
    {
        private readonly MultiplayerMatchCache _multiplayerMatchCache;

        public SetServingContenderRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue, OutgoingClientRequestsQueue outgoingClientRequests, MultiplayerMatchCache multiplayerMatchCache)
            : base(mainThreadActionsQueue, outgoingClientRequests)
        {
            _multiplayerMatchCache = multiplayerMatchCache;
        }

        public override void Handle(ref NetworkRequest request)
        {
            SetServingContenderRequest req = ZeroFormatterSerializer.Deserialize<SetServingContenderRequest>(request.Data);
            
            MainThreadActionsQueue.Enqueue(() =>
            {
                CoreGameEventsManager.Publish(this, new SetServingContenderRequestEvent(req));

                // The comparison runs when the queued action executes, so it sees ChosenTeamId as
                // it is then, not as it was when the request arrived.
                if (req.TeamId == _multiplayerMatchCache.ChosenTeamId)
                {
                    CoreGameEventsManager.Publish(this, new SetTimeoutCounterEvent(true));
                }
            });
        }
    }
}

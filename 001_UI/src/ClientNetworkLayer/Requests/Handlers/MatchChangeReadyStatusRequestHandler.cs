/*
 * Records a player's ready flag from a network request in the cached current match, then announces
 * the change as an event. The request's player id goes to MultiplayerMatchCache.IsDown, which
 * decides whether player A or player B of the match is changed; that side's TeamId is carried
 * along. The cache is written before the publish action is queued, so anything reacting to
 * MatchChangeReadyStatusEvent finds the match already updated.
 */
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Multi;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
    [CoreRegister]
    [RequestHandler((byte) NetworkRequestId.MatchChangeReadyStatus)]
    public class MatchChangeReadyStatusRequestHandler : ClientRequestHandler
    {
        private readonly MultiplayerMatchCache _multiplayerMatchCache;

        public MatchChangeReadyStatusRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
            OutgoingClientRequestsQueue outgoingClientRequests,
            MultiplayerMatchCache multiplayerMatchCache)
            : base(mainThreadActionsQueue, outgoingClientRequests)
        {
            _multiplayerMatchCache = multiplayerMatchCache;
        }

        public override void Handle(ref NetworkRequest request)
        {
            var req = ZeroFormatterSerializer.Deserialize<MatchChangeReadyStatusRequest>(request.Data);

            var bottomTeam = _multiplayerMatchCache.IsDown(req.PlayerNetworkId);
            var match = _multiplayerMatchCache.CurrentMatch;

            // Both branches overwrite this value before it is used.
            var teamId = -1;
            if (bottomTeam)
            {
                // The player is read, changed and assigned back, and then the match is assigned
                // back to the cache, so the change takes effect whether these properties hand out
                // copies or shared objects.
                var playerA = match.NetworkPlayerA;
                playerA.IsReady = req.IsReady;
                match.NetworkPlayerA = playerA;
                teamId = playerA.TeamId;
            }
            else
            {
                var playerB = match.NetworkPlayerB;
                playerB.IsReady = req.IsReady;
                match.NetworkPlayerB = playerB;
                teamId = playerB.TeamId;
            }

            _multiplayerMatchCache.CurrentMatch = match;

            //after network update
            MainThreadActionsQueue.Enqueue(() =>
            {
                CoreGameEventsManager.Publish(this, new MatchChangeReadyStatusEvent(teamId, req.IsReady, bottomTeam));
            });
        }
    }

    /// <summary>
    /// Carries the team id, the ready flag and the side of the player whose status changed.
    /// </summary>
    public class MatchChangeReadyStatusEvent : CoreGameEvent
    {
        public int TeamId { get; }
        public bool BottomTeam { get; }
        public bool IsReady { get; }

        public MatchChangeReadyStatusEvent(int teamId, bool isReady, bool bottomTeam)
        {
            TeamId = teamId;
            IsReady = isReady;
            BottomTeam = bottomTeam;
        }
    }
}

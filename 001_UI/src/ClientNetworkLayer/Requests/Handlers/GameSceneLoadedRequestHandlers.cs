/*
 * Tells GameRules which side the local client plays once a GameSceneLoaded message arrives. The
 * side is worked out from the match cache when the message arrives, and only the GameRules call is
 * deferred to the main-thread actions queue.
 */
using ClientNetworkLayer.Logic;
using ClientNetworkLayer.Types;
using Core;
using Core.Attributes;
using CommonNetworkLayer.Types;
using Multi;
using Rules;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
  [CoreRegister]
  [RequestHandler(NetworkRequestId.GameSceneLoaded)]
  public class GameSceneLoadedRequestHandlers : ClientRequestHandler
  {
    /// <summary>
    /// Gives access to CurrentMatch, whose player A team id decides the side.
    /// </summary>
    private readonly MultiplayerMatchCache _multiplayerMatchCache;
    /// <summary>
    /// Receives the OnTeamsInitiatedMultiplayer call.
    /// </summary>
    private readonly GameRules _gameRules;

    public GameSceneLoadedRequestHandlers(CoreMainThreadActionsQueue mainThreadActionsQueue,
      OutgoingClientRequestsQueue outgoingClientRequests, MultiplayerMatchCache multiplayerMatchCache, GameRules gameRules) : base(
      mainThreadActionsQueue, outgoingClientRequests)
    {
      _multiplayerMatchCache = multiplayerMatchCache;
      _gameRules = gameRules;
    }

    public override void Handle(ref NetworkRequest request)
    {
      var req = ZeroFormatterSerializer.Deserialize<GameSceneLoadedRequest>(request.Data);
      // isBottom is true when the message's team is player A's team. For example, if player A has
      // team 7, then TeamId 7 gives true and TeamId 9 gives false.
      bool isBottom = _multiplayerMatchCache.CurrentMatch.NetworkPlayerA.TeamId == req.TeamId;

      MainThreadActionsQueue.Enqueue(() => _gameRules.OnTeamsInitiatedMultiplayer(isBottom));
    }
  }
}

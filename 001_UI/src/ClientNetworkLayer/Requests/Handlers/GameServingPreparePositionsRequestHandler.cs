/*
 * Relays a server GameServingPreparePositions message to game code as a
 * GameServingPreparePositionsRequestEvent. Each message is logged at EditorInfo and decoded in
 * Handle, and the event is published later from the main-thread actions queue.
 */
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using VolleyballChampionshipsMultiCommonTypes;
using Legacy.TeamsAndContenders;
using Development.Logging;

namespace ClientNetworkLayer.Requests.Handlers
{
  [RequestHandler(NetworkRequestId.GameServingPreparePositions)]
  [CoreRegister]
  public class GameServingPreparePositionsRequestHandler : ClientRequestHandler
  {
    public GameServingPreparePositionsRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
      OutgoingClientRequestsQueue outgoingClientRequests) : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      CoreLogger.Log(this, "GameServingPreparePositionsRequestHandler", LogLevel.EditorInfo);

      var req = ZeroFormatterSerializer.Deserialize<GameServingPreparePositionsRequest>(request.Data);
      
      MainThreadActionsQueue.Enqueue(() =>
      {
        // The whole decoded request is wrapped in the event; this handler reads none of its
        // fields.
        CoreGameEventsManager.Publish(this,
          new GameServingPreparePositionsRequestEvent(req));
      });
    }
  }
}

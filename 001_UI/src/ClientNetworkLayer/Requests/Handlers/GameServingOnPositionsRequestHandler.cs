/*
 * Relays a server GameServingOnPositions message to game code as a
 * GameServingOnPositionsRequestEvent. Handle decodes the payload at once and queues the publish on
 * the main-thread actions queue.
 */
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Legacy.TeamsAndContenders;
using Development.Logging;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
  [RequestHandler(NetworkRequestId.GameServingOnPositions)]
  [CoreRegister]
  public sealed class GameServingOnPositionsRequestHandler : ClientRequestHandler
  {
    public GameServingOnPositionsRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue, OutgoingClientRequestsQueue outgoingClientRequests) :
      base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      var req = ZeroFormatterSerializer.Deserialize<GameServingOnPositionsRequest>(request.Data);
      
      MainThreadActionsQueue.Enqueue(() =>
      {
        // The decoded request passes to the event whole, with no field checks or logging here.
        CoreGameEventsManager.Publish(this,
          new GameServingOnPositionsRequestEvent(req));
      });
    }
  }
}

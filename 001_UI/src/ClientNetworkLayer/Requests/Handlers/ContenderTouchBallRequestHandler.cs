/*
 * Relays a server ContenderTouchBall message to game code as a ContenderTouchBallRequestEvent. The
 * payload is decoded in Handle, and the event is built and published later from the main-thread
 * actions queue.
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
  [RequestHandler(NetworkRequestId.ContenderTouchBall)]
  [CoreRegister]
  public class ContenderTouchBallRequestHandler : ClientRequestHandler
  {
    public ContenderTouchBallRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
    OutgoingClientRequestsQueue outgoingClientRequests) : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      CoreLogger.Log(this, "ContenderTouchBallRequestHandler", LogLevel.EditorInfo);

      var req = ZeroFormatterSerializer.Deserialize<ContenderTouchBallRequest>(request.Data);
      MainThreadActionsQueue.Enqueue(() =>
      {
        // Touch data is forwarded but no contender ids are. The boolean is true only when
        // PlayerNetworkId equals ClientCache.MyNetworkId, read when the queued action executes;
        // for example, 4 and 4 give true.
        CoreGameEventsManager.Publish(this,
          new ContenderTouchBallRequestEvent(req.Force, req.BallPosition, req.TimeToGetToPosition,
            ClientCache.MyNetworkId == req.PlayerNetworkId, req.TouchData));
      });
    }
  }
}

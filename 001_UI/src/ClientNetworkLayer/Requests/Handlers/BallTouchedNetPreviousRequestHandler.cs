/*
 * Relays a server BallTouchedNetPrevious message to game code as a
 * BallTouchedNetPreviousRequestEvent. Handle decodes the payload right away, and the event is
 * built and published later from the main-thread actions queue.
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
  [RequestHandler(NetworkRequestId.BallTouchedNetPrevious)]
  [CoreRegister]
  public class BallTouchedNetPreviousRequestHandler : ClientRequestHandler
  {
    public BallTouchedNetPreviousRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
      OutgoingClientRequestsQueue outgoingClientRequests) 
      : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      CoreLogger.Log(this, "BallTouchedNetPreviousRequestHandler", LogLevel.EditorInfo);

      var req = ZeroFormatterSerializer.Deserialize<BallTouchedNetPreviousRequest>(request.Data);
      MainThreadActionsQueue.Enqueue(() =>
      {
        // Only force, ball position, time to position and the own-player flag are forwarded. The
        // flag is true when the message's PlayerNetworkId equals ClientCache.MyNetworkId, as read
        // when the queued action runs.
        CoreGameEventsManager.Publish(this,
          new BallTouchedNetPreviousRequestEvent(req.Force, req.BallPosition, req.TimeToGetToPosition,
            ClientCache.MyNetworkId == req.PlayerNetworkId));
      });
    }
  }
}

/*
 * Relays a server ActionStrikeForce message to game code as an ActionStrikeForceRequestEvent. The
 * payload is decoded at once in Handle, and the event is built and published later through the
 * main-thread actions queue.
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
  [RequestHandler(NetworkRequestId.ActionStrikeForce)]
  [CoreRegister]
  public class ActionStrikeForceRequestHandler : ClientRequestHandler
  {
    public ActionStrikeForceRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
    OutgoingClientRequestsQueue outgoingClientRequests) 
    : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      CoreLogger.Log(this, "ActionStrikeForceRequestHandler", LogLevel.EditorInfo);

      var req = ZeroFormatterSerializer.Deserialize<ActionStrikeForceRequest>(request.Data);
      MainThreadActionsQueue.Enqueue(() =>
      {
        // Force, ball position, timing, touch data and contender ids are copied field by field.
        // The boolean is true only when PlayerNetworkId matches this client's MyNetworkId, as read
        // when the queued action executes.
        CoreGameEventsManager.Publish(this,
          new ActionStrikeForceRequestEvent(req.Force, req.BallPosition, req.TimeToGetToPosition,
            ClientCache.MyNetworkId == req.PlayerNetworkId, req.TouchData, req.TeamContenderIds));
      });
    }
  }
}

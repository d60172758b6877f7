/*
 * Relays a server ActionStrikeUpForce message to game code as an ActionStrikeUpForceRequestEvent.
 * Handle decodes the bytes immediately and defers building and publishing the event to the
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
  [RequestHandler(NetworkRequestId.ActionStrikeUpForce)]
  [CoreRegister]
  public class ActionStrikeUpForceRequestHandler : ClientRequestHandler
  {
    public ActionStrikeUpForceRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
    OutgoingClientRequestsQueue outgoingClientRequests) 
    : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
   
      CoreLogger.Log(this, "ActionStrikeUpForceRequestHandler", LogLevel.EditorInfo);

      var req = ZeroFormatterSerializer.Deserialize<ActionStrikeUpForceRequest>(request.Data);
      MainThreadActionsQueue.Enqueue(() =>
      {
        // The boolean argument says whether this client sent the action. With MyNetworkId 1, a
        // request carrying PlayerNetworkId 1 yields true and any other id yields false. The
        // comparison runs inside the queued action.
        CoreGameEventsManager.Publish(this,
          new ActionStrikeUpForceRequestEvent(req.Force, req.BallPosition, req.TimeToGetToPosition,
            ClientCache.MyNetworkId == req.PlayerNetworkId, req.TouchData, req.TeamContenderIds));
      });
    }
  }
}

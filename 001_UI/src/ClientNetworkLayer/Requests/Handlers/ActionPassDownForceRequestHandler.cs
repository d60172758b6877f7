/*
 * Relays a server ActionPassDownForce message to game code as an ActionPassDownForceRequestEvent.
 * The payload is decoded inside Handle, but building and publishing the event is queued on the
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
  [RequestHandler(NetworkRequestId.ActionPassDownForce)]
  [CoreRegister]
  public class ActionPassDownForceRequestHandler : ClientRequestHandler
  {
    public ActionPassDownForceRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
      OutgoingClientRequestsQueue outgoingClientRequests) 
      : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      CoreLogger.Log(this, "ActionPassDownForceRequestHandler", LogLevel.EditorInfo);

      var req = ZeroFormatterSerializer.Deserialize<ActionPassDownForceRequest>(request.Data);
      MainThreadActionsQueue.Enqueue(() =>
      {
        // The fourth argument is true only when the message's PlayerNetworkId equals this client's
        // id. For example, MyNetworkId 3 with PlayerNetworkId 3 gives true and with 5 gives false.
        // The id is read when the queued action runs, not when the message arrives.
        CoreGameEventsManager.Publish(this,
          new ActionPassDownForceRequestEvent(req.Force, req.BallPosition, req.TimeToGetToPosition,
            ClientCache.MyNetworkId == req.PlayerNetworkId, req.TouchData, req.TeamContenderIds));
      });
    }
  }
}

/*
 * Relays a server ActionPassForce message to game code as an ActionPassForceRequestEvent. Decoding
 * happens inside Handle, while creating and publishing the event waits on the main-thread actions
 * queue.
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
  [RequestHandler(NetworkRequestId.ActionPassForce)]
  [CoreRegister]
  public class ActionPassForceRequestHandler : ClientRequestHandler
  {
    public ActionPassForceRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
    OutgoingClientRequestsQueue outgoingClientRequests) 
    : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      CoreLogger.Log(this, "ActionPassForceRequestHandler", LogLevel.EditorInfo);

      var req = ZeroFormatterSerializer.Deserialize<ActionPassForceRequest>(request.Data);
      MainThreadActionsQueue.Enqueue(() =>
      {
        // The fourth argument marks whether the action belongs to this client. It compares
        // ClientCache.MyNetworkId with the sender id at the moment the queued action runs: ids 2
        // and 2 give true, 2 and 4 give false.
        CoreGameEventsManager.Publish(this,
          new ActionPassForceRequestEvent(req.Force, req.BallPosition, req.TimeToGetToPosition,
            ClientCache.MyNetworkId == req.PlayerNetworkId, req.TouchData, req.TeamContenderIds));
      });
    }
  }
}

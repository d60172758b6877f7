/*
 * Relays a server AddForce message to game code as an AddForceRequestEvent. The payload is decoded
 * in Handle, and publishing waits on the main-thread actions queue.
 */
using ClientNetworkLayer.Logic;
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using CommonNetworkLayer.Types;
using Development.Logging;
using Legacy.TeamsAndContenders;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
  [RequestHandler(NetworkRequestId.AddForce)]
  [CoreRegister]
  public class AddForceRequestHandler : ClientRequestHandler
  {
    public AddForceRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue, OutgoingClientRequestsQueue outgoingClientRequests) : base(
      mainThreadActionsQueue,
      outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      CoreLogger.Log(this, "AddForceRequestHandler", LogLevel.EditorInfo);

      var req = ZeroFormatterSerializer.Deserialize<AddForceRequest>(request.Data);
      MainThreadActionsQueue.Enqueue(() =>
      {
        // Unlike the pass and strike handlers, only force, ball position, time to position and the
        // own-player flag are passed; there is no touch data or contender list. The flag is true
        // when PlayerNetworkId equals ClientCache.MyNetworkId.
        CoreGameEventsManager.Publish(this,
          new AddForceRequestEvent(req.Force, req.BallPosition, req.TimeToGetToPosition, ClientCache.MyNetworkId == req.PlayerNetworkId));
      });
    }
  }
}

/*
 * Relays a server ContenderPositionLerp message to game code as a
 * ContenderPositionLerpRequestEvent. Handle decodes the payload at once and queues the publish on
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
  [RequestHandler(NetworkRequestId.ContenderPositionLerp)]
  [CoreRegister]
  public class ContenderPositionLerpRequestHandler : ClientRequestHandler
  {
    public ContenderPositionLerpRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
      OutgoingClientRequestsQueue outgoingClientRequests) : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      var req = ZeroFormatterSerializer.Deserialize<ContenderPositionLerpRequest>(request.Data);
      
      MainThreadActionsQueue.Enqueue(() =>
      {
        // The decoded request passes to the event whole; this handler does not look inside it.
        CoreGameEventsManager.Publish(this,
          new ContenderPositionLerpRequestEvent(req));
      });
    }
  }
}

/*
 * Relays a server ContenderOnPosition message to game code as a ContenderOnPositionRequestEvent.
 * The payload is decoded in Handle, and publishing is deferred to the main-thread actions queue.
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
  [RequestHandler(NetworkRequestId.ContenderOnPosition)]
  [CoreRegister]
  public class ContenderOnPositionRequestHandler : ClientRequestHandler
  {
    public ContenderOnPositionRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue, OutgoingClientRequestsQueue outgoingClientRequests) :
      base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      var req = ZeroFormatterSerializer.Deserialize<ContenderOnPositionRequest>(request.Data);
      
      MainThreadActionsQueue.Enqueue(() =>
      {
        // The whole decoded request is wrapped in the event unchanged, and nothing is logged for
        // this message.
        CoreGameEventsManager.Publish(this,
          new ContenderOnPositionRequestEvent(req));
      });
    }
  }
}

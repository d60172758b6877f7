/*
 * Relays a server IncrementPositionAndChangePosition message to game code as an
 * IncrementPositionAndChangePositionRequestEvent. The payload is decoded in Handle, and the event
 * is published later from the main-thread actions queue.
 */
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using CoreLogger = Development.Logging.CoreLogger;
using VolleyballChampionshipsMultiCommonTypes;
using Development.Logging;

namespace ClientNetworkLayer.Requests.Handlers
{
  [RequestHandler(NetworkRequestId.IncrementPositionAndChangePosition)]
  [CoreRegister]
  public sealed class IncrementPositionAndChangePositionRequestHandler : ClientRequestHandler
  {
    public IncrementPositionAndChangePositionRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue, OutgoingClientRequestsQueue outgoingClientRequests) : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      var req = ZeroFormatterSerializer.Deserialize<IncrementPositionAndChangePositionRequest>(request.Data);
      
      MainThreadActionsQueue.Enqueue(() =>
      {
        // The decoded request is captured by the closure and handed to the event unchanged.
        CoreGameEventsManager.Publish(this,
          new IncrementPositionAndChangePositionRequestEvent(req));
      });
    }
  }
}

/*
 * Publishes an empty BothPlayersInitiatedRequestEvent whenever a BothPlayersInitiated message
 * arrives. The publish is deferred to the main-thread actions queue.
 */
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using ClientNetworkLayer.Logic;
using ClientNetworkLayer.Types;
using CommonNetworkLayer.Types;
using Rules;
using VolleyballChampionshipsMultiCommonTypes;
using Development.Logging;

namespace ClientNetworkLayer.Requests.Handlers
{
  [CoreRegister]
  [RequestHandler(NetworkRequestId.BothPlayersInitiated)]
  public class BothPlayersInitiatedRequestHandler : ClientRequestHandler
  {
    public BothPlayersInitiatedRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
      OutgoingClientRequestsQueue outgoingClientRequests)
      : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      // request.Data is never read. Only the arrival of this request id matters, so the payload
      // may hold anything.
      MainThreadActionsQueue.Enqueue(() => { CoreGameEventsManager.Publish(this, new BothPlayersInitiatedRequestEvent()); });
    }
  }
}

/*
 * Publishes an empty DoChangesRequestEvent when a DoChanges message arrives. The publish is
 * deferred to the main-thread actions queue.
 */
using Core;
using ClientNetworkLayer.Logic;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using ClientNetworkLayer.Types;
using CommonNetworkLayer.Types;
using Rules;
using VolleyballChampionshipsMultiCommonTypes;
using Legacy.TeamsAndContenders;

namespace ClientNetworkLayer.Requests.Handlers
{
  [CoreRegister]
  [RequestHandler(NetworkRequestId.DoChanges)]
  public class DoChangesRequestHandler : ClientRequestHandler
  {
    public DoChangesRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
      OutgoingClientRequestsQueue outgoingClientRequests)
      : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      // No payload is decoded, so the event carries nothing beyond the fact that this request id
      // arrived.
      MainThreadActionsQueue.Enqueue(() =>
      {
        CoreGameEventsManager.Publish(this,
          new DoChangesRequestEvent());
      });
    }
  }
}

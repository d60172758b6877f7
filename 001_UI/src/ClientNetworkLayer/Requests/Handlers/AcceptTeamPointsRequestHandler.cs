/*
 * Turns an incoming AcceptTeamPoints network message into an AcceptTeamPointsRequestEvent for the
 * game. Handle decodes the payload at once, but the publish is queued on the main-thread actions
 * queue, so subscribers get the event only when that queue runs its actions.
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
  [RequestHandler(NetworkRequestId.AcceptTeamPoints)]
  public class AcceptTeamPointsRequestHandler : ClientRequestHandler
  {
    public AcceptTeamPointsRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
      OutgoingClientRequestsQueue outgoingClientRequests)
      : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      CoreLogger.Log(this, "AcceptTeamPointsRequestHandler", LogLevel.EditorInfo);

      // The whole decoded request goes to the event unchanged; this handler reads none of its
      // fields.
      var req = ZeroFormatterSerializer.Deserialize<AcceptTeamPointsRequest>(request.Data);
      MainThreadActionsQueue.Enqueue(() => { CoreGameEventsManager.Publish(this, new AcceptTeamPointsRequestEvent(req)); });
    }
  }
}

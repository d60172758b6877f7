/*
 * Relays a server ChallengeJudgeDecision message to game code as a
 * ChallengeJudgeDecisionRequestEvent. The payload is decoded in Handle, and the event is published
 * later from the main-thread actions queue.
 */
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using ClientNetworkLayer.Logic;
using ClientNetworkLayer.Types;
using CommonNetworkLayer.Types;
using Legacy.TeamsAndContenders.Stats;
using Development.Logging;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
  [CoreRegister]
  [RequestHandler(NetworkRequestId.ChallengeJudgeDecision)]
  public class ChallengeJudgeDecisionRequestHandler : ClientRequestHandler
  {
    public ChallengeJudgeDecisionRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
      OutgoingClientRequestsQueue outgoingClientRequests)
      : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      var req = ZeroFormatterSerializer.Deserialize<ChallengeJudgeDecisionRequest>(request.Data);

      MainThreadActionsQueue.Enqueue(() =>
      {
        // The full decoded request is passed to the event; this handler inspects none of its
        // fields.
        CoreGameEventsManager.Publish(this, new ChallengeJudgeDecisionRequestEvent(req));
      });
    }
  }
}

/*
 * Echoes each LatencyChecker message back to the server unchanged, alternating between UDP and
 * TCP.
 */
using Core;
using Core.Attributes;
using CommonNetworkLayer.Types;
using ClientNetworkLayer.Logic;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
  [CoreRegister]
  [RequestHandler(NetworkRequestId.LatencyChecker)]
  public sealed class LatencyCheckerRequestHandler : ClientRequestHandler
  {
    /// <summary>
    /// Flipped on every call. Starting from false, the first echo goes over UDP, the second over
    /// TCP, the third over UDP, and so on.
    /// </summary>
    private bool _udp = false;

    public LatencyCheckerRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue, OutgoingClientRequestsQueue outgoingClientRequests) : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      _udp = !_udp;
      if (_udp)
        OutgoingClientRequestsQueue.EnqueueUdp(request);
      else
        OutgoingClientRequestsQueue.EnqueueTcp(request);
    }
  }
}

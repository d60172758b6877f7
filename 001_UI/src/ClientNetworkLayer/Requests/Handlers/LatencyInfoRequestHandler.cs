/*
 * Stores the round-trip time reported by each LatencyInfo message in a static property.
 */
using Core;
using Core.Attributes;
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Rules;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
  [CoreRegister]
  [RequestHandler(NetworkRequestId.LatencyInfo)]
  public sealed class LatencyInfoRequestHandler : ClientRequestHandler
  {
    /// <summary>
    /// Stays 0 until the first LatencyInfo arrives, and each later message overwrites it. It is set
    /// directly in Handle, not through the main-thread queue.
    /// </summary>
    public static int CurrentRtt { get; private set; }

    public LatencyInfoRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue, OutgoingClientRequestsQueue outgoingClientRequests) : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      var req = ZeroFormatterSerializer.Deserialize<LatencyInfoRequest>(request.Data);
      CurrentRtt = req.RTT;
    }
  }
}

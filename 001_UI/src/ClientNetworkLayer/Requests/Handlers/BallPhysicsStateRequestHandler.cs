/*
 * Relays a server BallPhysicsState message to game code as a BallPhysicsStateRequestEvent.
 * Decoding happens in Handle without logging, and the event is published from the main-thread
 * actions queue.
 */
using ClientNetworkLayer.Logic;
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using CommonNetworkLayer.Types;
using Legacy.TeamsAndContenders;
using Development.Logging;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
  [RequestHandler(NetworkRequestId.BallPhysicsState)]
  [CoreRegister]
  public class BallPhysicsStateRequestHandler : ClientRequestHandler
  {
    public BallPhysicsStateRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
    OutgoingClientRequestsQueue outgoingClientRequests)
    : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      var req = ZeroFormatterSerializer.Deserialize<BallPhysicsStateRequest>(request.Data);

      MainThreadActionsQueue.Enqueue(() =>
      {
        // The decoded request object is captured by the closure and passed whole to the event, so
        // no field is unpacked here.
        CoreGameEventsManager.Publish(this,
          new BallPhysicsStateRequestEvent(req));
      });
    }
  }
}

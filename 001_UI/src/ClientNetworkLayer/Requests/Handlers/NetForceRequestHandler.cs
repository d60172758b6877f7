/*
 * Republishes a net force from the server as NetForceRequestEvent with Unity vectors, flagging
 * whether this client sent it.
 */
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Legacy.TeamsAndContenders;
using VolleyballChampionshipsMultiCommonTypes;


namespace ClientNetworkLayer.Requests.Handlers
{
    [CoreRegister]
    [RequestHandler((byte) NetworkRequestId.NetForce)]
    public class NetForceRequestHandler : ClientRequestHandler
    {
        public NetForceRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
            OutgoingClientRequestsQueue outgoingClientRequests) : base(mainThreadActionsQueue, outgoingClientRequests)
        {
        }

        public override void Handle(ref NetworkRequest request)
        {
            var req = ZeroFormatterSerializer.Deserialize<NetForceRequest>(request.Data);

            MainThreadActionsQueue.Enqueue(() =>
            {
                // Force and ball position are cast explicitly to UnityEngine.Vector3; the final
                // flag compares the sender with ClientCache.MyNetworkId at the time the action
                // runs.
                CoreGameEventsManager.Publish(this, new NetForceRequestEvent((UnityEngine.Vector3)req.Force, (UnityEngine.Vector3)req.BallPosition, req.TimeToGetToPosition, ClientCache.MyNetworkId == req.PlayerNetworkId));
            });
        }
    }
}

/*
 * Publishes a serve force from the server together with a timeout counter change, and keeps a
 * static flag and point for recording an end point after the serve. Handle raises SAVE_END_POINT;
 * SaveEndPoint stores a point into LAST_COLLISION, logs it and lowers the flag. Both fields are
 * static, so all instances and callers share them.
 */
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using Legacy.TeamsAndContenders;
using Multi;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
    [CoreRegister]
    [RequestHandler((byte) NetworkRequestId.ServeForce)]
    public class ServeForceRequestHandler : ClientRequestHandler
    {
        public static bool SAVE_END_POINT = false;
        public static Vector3 LAST_COLLISION;
        public ServeForceRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
            OutgoingClientRequestsQueue outgoingClientRequests) : base(mainThreadActionsQueue, outgoingClientRequests)
        {
        }

        public override void Handle(ref NetworkRequest request)
        {
            CoreLogger.Log(this, "ServeForceRequestHandlerHandler", LogLevel.EditorInfo);
            var req = ZeroFormatterSerializer.Deserialize<ServeForceRequest>(request.Data);
            // Set inside Handle itself, before the event is queued, so the flag is already true
            // when the serve event reaches subscribers.
            SAVE_END_POINT = true;
            MainThreadActionsQueue.Enqueue(() =>
            {
                CoreGameEventsManager.Publish(this,
                    new ServeForceRequestEvent((Vector3)req.Force, (Vector3)req.BallPosition, req.TimeToGetToPosition,
                        ClientCache.MyNetworkId == req.PlayerNetworkId, req.TouchData, req.TeamContenderIds));
                CoreGameEventsManager.Publish(this, new SetTimeoutCounterEvent(false));
            });
        }
        
        public static void SaveEndPoint(Vector3 v)
        {
            LAST_COLLISION = v;
            // Each component is printed with up to four decimals and no forced digits, so 1.23456
            // prints as 1.2346, 0.5 as .5 and 0 as an empty string.
            Debug.Log("<color=pink>x:" + v.x.ToString("##.####") + " x:" + v.y.ToString("##.####") + " x:" + v.z.ToString("##.####") + "</color>");
            SAVE_END_POINT = false;
        }
    }
}

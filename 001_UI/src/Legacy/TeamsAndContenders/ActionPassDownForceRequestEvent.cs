/*
 * Immutable game event that carries one pass-down force request: the force, the ball position, the
 * time the ball takes to reach its target, whether this client made the request, the touch details
 * and the team/contender id pair. The constructor sets every property once, and none of them can
 * change afterwards.
 */
using Core;
using Core.InternalCommunication;
using VolleyballChampionshipsMultiCommonTypes;
using CommonNetworkLayer.Types;
using Sounds;
using UnityEngine;

namespace Legacy.TeamsAndContenders {
    public class ActionPassDownForceRequestEvent : CoreGameEvent
    {
        public Vector3 Force { get; }
        public Vector3 BallPosition { get; }
        public float TimeToGetToPosition { get; }
        public bool MyRequest { get; }
        public ContenderTouchBallInfoData TouchInfo { get; }
        public SerializableVector2Int TeamContenderId { get; }

        public ActionPassDownForceRequestEvent(Vector3 force, Vector3 ballPosition, float timeToGetToPosition, bool myRequest, ContenderTouchBallInfoData touchInfo, SerializableVector2Int teamContenderId)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            MyRequest = myRequest;
            TouchInfo = touchInfo;
            TeamContenderId = teamContenderId;
        }
    }
}

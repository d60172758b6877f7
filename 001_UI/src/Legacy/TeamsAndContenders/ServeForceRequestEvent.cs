/*
 * Immutable in-game event carrying a serve's force, ball start position, flight time and touch
 * data, along with the team and contender id. OnServeForceRequestEvent in ContenderActionServe
 * applies it to the ball for the matching contender, mirroring the vectors and touch info when
 * MyRequest is false.
 */
using Core.InternalCommunication;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    public class ServeForceRequestEvent : CoreGameEvent
    {
        public Vector3 Force { get; }
        public Vector3 BallPosition { get; }
        public float TimeToGetToPosition { get; }
        public bool MyRequest { get; }
        public ContenderTouchBallInfoData TouchInfo { get; }
        public SerializableVector2Int TeamContenderId { get; }

        public ServeForceRequestEvent(Vector3 force, Vector3 ballPosition, float timeToGetToPosition, bool myRequest, ContenderTouchBallInfoData touchInfo,
            SerializableVector2Int teamContenderId)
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

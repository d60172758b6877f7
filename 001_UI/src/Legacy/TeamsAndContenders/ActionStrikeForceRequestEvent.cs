/*
 * Immutable in-game event for a networked strike. It holds the force to apply to the ball, the
 * ball's starting position, the time to reach the target, the touch data and the team and
 * contender id it is meant for. MyRequest marks whether the request came from this client, and
 * every value is fixed in the constructor.
 */
using Core.InternalCommunication;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    public class ActionStrikeForceRequestEvent : CoreGameEvent
    {
        public Vector3 Force { get; }
        public Vector3 BallPosition { get; }
        public float TimeToGetToPosition { get; }
        public bool MyRequest { get; }
        public ContenderTouchBallInfoData TouchInfo { get; }
        public SerializableVector2Int TeamContenderId { get; }

        public ActionStrikeForceRequestEvent(Vector3 force, Vector3 ballPosition, float timeToGetToPosition, bool myRequest, ContenderTouchBallInfoData touchInfo,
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

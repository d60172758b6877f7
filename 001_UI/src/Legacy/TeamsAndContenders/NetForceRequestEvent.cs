/*
 * Carries a requested push on the ball: the force, the ball position, the time to reach it, and
 * whether this client made the request. NetScript applies the force and passes it through
 * RevertWithoutY when MyRequest is false.
 */
using Core.InternalCommunication;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class NetForceRequestEvent : CoreGameEvent
    {
        public Vector3 Force { get; }
        public Vector3 BallPosition { get; }
        public float TimeToGetToPosition { get; }
        public bool MyRequest { get; }

        public NetForceRequestEvent(Vector3 force, Vector3 ballPosition, float timeToGetToPosition, bool myRequest)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            MyRequest = myRequest;
        }
    }
}

/*
 * Holds one contender's evaluated receive option: target position, timings, distance, facing and
 * angle, priority, and whether the target is reachable in time.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class ReceivingContenderResult
    {
        public ContenderScript Contender;
        public Vector3 Position;
        public float TimeToGo;
        public float TimeBallToTarget;
        public float Distance;
        public bool TargetInFrontOfContender;
        public float AngleToPosition;
        public ContenderReceivePriority Priority;
        public bool HasTimeToGetToTarget;
        public bool HasSmallTimeToTarget;
    }
}

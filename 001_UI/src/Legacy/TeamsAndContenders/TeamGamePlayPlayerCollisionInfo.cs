/*
 * Data handed to the touch handlers when a contender hits the ball: who, which collider, ball
 * position, trajectories, team touch count and stage.
 */
using System.Collections.Generic;
using UnityEngine;
using Ball;

namespace Legacy.TeamsAndContenders
{
    public class TeamGamePlayPlayerCollisionInfo
    {
        public ContenderScript Contender;
        public ContenderColliderType ColliderType;
        public Vector3 BallPosition;
        public List<BallTrajectoryInfo> Trajectories;
        public int TeamTouchCount;

        public ContenderStageType Stage;
    }
}

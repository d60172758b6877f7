/*
 * Data passed with a trajectory change: candidate trajectories, the ball position, the supposed
 * target, the touch info and the reason for the update.
 */
using System.Collections.Generic;
using Ball;
using Rules;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TeamGamePlayTrajectoryChangedInfo
    {
        public List<BallTrajectoryInfo> Trajectories;
        public Vector3 CurrentBallPosition;
        public BallTrajectoryInfo SupposedTarget;
        public ContenderTouchedBallInfo TouchBallInfo;
        public BallTrajectoryInvokeReason TrajectoryUpdateReason;
    }
}

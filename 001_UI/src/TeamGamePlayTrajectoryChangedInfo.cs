/*
 * Bundles a ball trajectory update: candidate trajectories, ball position, expected target, the
 * causing touch and the update reason.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamGamePlayTrajectoryChangedInfo {
    public TeamGamePlayTrajectoryChangedInfo() {

    }

    public List<BallTrajectoryInfo> Pr_Trajectories { get; set; }
    public Vector3 Pr_CurrentBallPosition { get; set; }
    public BallTrajectoryInfo Pr_SupposedTarget { get; set; }
    public PlayerTouchedBallInfo Pr_TouchBallInfo { get; set; }
    public En_BallTrajectoryInvokeReason Pr_TrajectoryUpdateReason { get; set; }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object used to send data within event about trajectory change
/// </summary>
public class BallTrajectoryChangedEvent
{
    #region Constructor

    /// <summary>
    /// Holds references to the list and info objects passed in; the list is stored as given and is
    /// not copied.
    /// </summary>
    public BallTrajectoryChangedEvent(List<BallTrajectoryInfo> vrpTrajectories, PlayerTouchedBallInfo vrpTouchedBall,
        En_BallTrajectoryInvokeReason vrpInvokeReason, BallTrajectoryInfo vrpTarget, Vector3 vrpBallPosition,
        float vrpBallColliderRadiuss)
    {
        Pr_Trajectories = vrpTrajectories;
        Pr_TouchedBallInfo = vrpTouchedBall;
        Pr_InvokeReasong = vrpInvokeReason;
        Pr_Target = vrpTarget;
        Pr_BallPosition = vrpBallPosition;
        Pr_BallColliderRadius = vrpBallColliderRadiuss;
    }

    #endregion

    #region Properties
    // [List<BallTrajectoryInfo>] Ball trajectories
    public List<BallTrajectoryInfo> Pr_Trajectories { get; set; }

    // [PlayerTouchedBallInfo] Player touch ball info if there was any
    public PlayerTouchedBallInfo Pr_TouchedBallInfo { get; set; }

    // [BallTrajectoryInfo] Target
    public BallTrajectoryInfo Pr_Target { get; set; }

    // [En_BallTrajectoryInvokeReason] Reason why ball has changed its trajectory
    public En_BallTrajectoryInvokeReason Pr_InvokeReasong { get; set; }

    // [Vector3] Ball position
    public Vector3 Pr_BallPosition { get; set; }

    // [float] Ball collider radius
    public float Pr_BallColliderRadius { get; set; }

    #endregion

    #region Public methods

    public bool CanUseTouchBallInfo()
    {
        // Touch info is only meaningful when a player action changed the trajectory; for other
        // reasons it may be absent.
        return Pr_InvokeReasong == En_BallTrajectoryInvokeReason.PLAYER_ACTION;
    }
    #endregion
}

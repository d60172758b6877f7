using System.Collections.Generic;
using Core.InternalCommunication;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
/// <summary>
/// Object used to send data within event about trajectory change
/// </summary>
public class BallTrajectoryChangedEvent : CoreGameEvent
{
    #region Constructor

    /// <summary>
    /// Holds references to the list and info objects passed in; the list is stored as given and is
    /// not copied.
    /// </summary>
    public BallTrajectoryChangedEvent(List<Ball.BallTrajectoryInfo> vrpTrajectories, ContenderTouchedBallInfo vrpTouchedBall,
        BallTrajectoryInvokeReason vrpInvokeReason, Ball.BallTrajectoryInfo vrpTarget, Vector3 vrpBallPosition,
        float vrpBallColliderRadiuss)
    {
        Trajectories = vrpTrajectories;
        TouchedBallInfo = vrpTouchedBall;
        InvokeReason = vrpInvokeReason;
        Target = vrpTarget;
        BallPosition = vrpBallPosition;
        BallColliderRadius = vrpBallColliderRadiuss;
    }

    #endregion

    #region Properties
    // [List<BallTrajectoryInfo>] Ball trajectories
    public List<Ball.BallTrajectoryInfo> Trajectories { get; set; }

    // [ContenderTouchedBallInfo] Player touch ball info if there was any
    public ContenderTouchedBallInfo TouchedBallInfo { get; set; }

    // [BallTrajectoryInfo] Target
    public Ball.BallTrajectoryInfo Target { get; set; }

    // [BallTrajectoryInvokeReason] Reason why ball has changed its trajectory
    public BallTrajectoryInvokeReason InvokeReason { get; set; }

    // [Vector3] Ball position
    public Vector3 BallPosition { get; set; }

    // [float] Ball collider radius
    public float BallColliderRadius { get; set; }

    #endregion

    #region Public methods

    public bool CanUseTouchBallInfo
    {
        get
        {
            // Touch info is only meaningful when a player action changed the trajectory; for other
            // reasons it may be absent.
            return InvokeReason == BallTrajectoryInvokeReason.PlayerAction;
        }
    }
    #endregion
}
}

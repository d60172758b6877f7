/*
 * Data handed to a stage's OnPlayerCollidedWithBall: the touching player and collider, ball
 * position, trajectories, the team's touch count and the play stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamGamePlayPlayerCollisionInfo
{
    #region Properties
    public PlayerScript Pr_Player{
        get;
        set;
    }
    public En_PlayerColliderType Pr_ColliderType{
        get;
        set;
    }
    public Vector3 Pr_BallPosition{
        get;
        set;
    }
    public List<BallTrajectoryInfo> Pr_Trajectories
    {
        get;
        set;
    }
    /// <summary>
    /// Value indicating how many times team touched the ball.
    /// </summary>
    public int Pr_TeamTouchCount
    {
        get;
        set;
    }
    public En_PlayStageType Pr_Stage
    {
        get;
        set;
    }
    #endregion
}

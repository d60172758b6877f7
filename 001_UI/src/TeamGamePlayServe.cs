/*
 * Serve stage that ignores trajectory changes and ball collisions. Starting a serve freezes the
 * ball at the server's right hand, at height 1, and makes the server's collider actions ignore
 * everything. It then calls the OnStartServing hook, which is empty here. Helpers offer the
 * accuracy setup, the ball toss and the serve call, which chooses a jump for the shorter serve
 * times.
 */
using UnityEngine;

public class TeamGamePlayServe : TeamGamePlayBase
{
    #region Properties

    protected PlayerScript Pr_ServingPlayer
    {
        get;
        set;
    }

    #endregion

    #region TeamGamePlayBase overrides

    public override void OnEventBallTrajectoryChanged(TeamGamePlayController vrpController, TeamGamePlayTrajectoryChangedInfo vrpInfo)
    {
    }

    public override bool OnPlayerCollidedWithBall(TeamGamePlayController vrpController, TeamGamePlayPlayerCollisionInfo vrpCollisionInfo)
    {
        return false;
    }

    protected override bool IsCorrectCollider(En_PlayerColliderType vrpType)
    {
        return false;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// A null server leaves the stage idle; otherwise the stage is marked working before the ball
    /// is prepared and the hook runs.
    /// </summary>
    public virtual void StartServing(TeamGamePlayController vrpController, PlayerScript vrpServingPlayer)
    {
        if(vrpServingPlayer == null)
        {
            return;
        }
        Pr_Working = true;
        PrepareBall(vrpController.Pr_Ball, vrpServingPlayer.transform.position, vrpServingPlayer);
        Pr_ServingPlayer = vrpServingPlayer;
        OnStartServing(vrpController, vrpServingPlayer);
    }

    #endregion

    #region Protected methods

    protected virtual void OnStartServing(TeamGamePlayController vrpController, PlayerScript vrpServingPlayer)
    {

    }

    protected virtual CrosshairAccuracyInitData CreateAccuracyInit(bool vrpStopAccuracyOnPositonChanged)
    {
        return new CrosshairAccuracyInitData(PassValues.GetStartingScale(), PassValues.GetEndingScale(), PassValues.GetTimeFromMaxToMin(), vrpStopAccuracyOnPositonChanged, false);
    }

    protected virtual void ThrowUpBall(PlayerScript vrpServingPlayer)
    {
        if(vrpServingPlayer != null)
        {
            vrpServingPlayer.Pr_Serve.ThrowUpBall();
        }
    }
    protected virtual void OnPlayerServed(PlayerScript vrpPlayer, Vector3 vrpPosition, float vrpPercentRadius, float vrpTime, bool vrpWasForceOverflow, bool vrpAi)
    {
        bool vcJump = CheckServeWithJump(vrpTime, PassValues.GetShortestTimeValue(), PassValues.GetLongestTimeValue());
        vrpPlayer.Pr_Serve.ServeToPosition(vrpPosition, vrpTime, vcJump, vrpPercentRadius, vrpWasForceOverflow, vrpAi);
    }

    protected virtual void PrepareBall(BallScript vrpBall, Vector3 vrpPositionPlayer, PlayerScript vrpServingPlayer)
    {
        vrpServingPlayer.Pr_ColliderActions.Pr_IgnoreAll = true;
        Vector3 vcPosition = vrpServingPlayer.Pr_Skeleton.GetRightHandPosition();

        vrpBall.ResetBallVelocity();
        vrpBall.Pr_CanMove = false;
        // Only x and z come from the hand; the height is fixed at 1, with velocity zeroed and
        // movement disabled.
        vrpBall.transform.position = new Vector3(vcPosition.x, 1.0f, vcPosition.z);
    }

    /// <summary>
    /// Jump serve when the time is at most the midpoint of the range; e.g. with 1 to 3 s the
    /// midpoint is 2, so 1.8 jumps and 2.2 does not.
    /// </summary>
    protected bool CheckServeWithJump(float vrpTime, float vrpMinTime, float vrpMaxTime)
    {
        float vcfServeDiff = vrpMaxTime - vrpMinTime;
        float vcfMiddle = vcfServeDiff / 2.0f;

        if(vrpTime > vrpMinTime + vcfMiddle)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Linear from best to worst time by radius percent; e.g. best 1, worst 3 and percent 0.25 give
    /// 1.5.
    /// </summary>
    public override float CalculateHowFast(float vrpPercentRadius)
    {
        float vcfServeDiff = PassValues.GetWorstTimeValue() - PassValues.GetBestTimeValue();
        return ((vcfServeDiff * vrpPercentRadius) + PassValues.GetBestTimeValue());
    }

    public override void Reset()
    {
        base.Reset();
        Pr_ServingPlayer = null;
    }

    #endregion
}

/*
 * Runs a user-controlled attack. When a trajectory update selects a receiver, the base class
 * prepares a strike or an upward pass, and for non-swipe attacks a fresh attack crosshair is
 * attached to the receiver. On ball contact, OnPlayerCollidedWithBall reads the stopped crosshair
 * and performs the upward pass or the strike. A swipe attack uses a velocity-derived time instead
 * of the force reading. Success calls Reset, which destroys the crosshair.
 */
using UnityEngine;

public class TeamGamePlayStrikeUser : TeamGamePlayStrike {

    #region  Properties.
    #region  Local.
    /// <summary>
    /// Keeps a reference to the crosshair manipulated by the user.
    /// </summary>
    protected CrosshairDragController Pr_Crosshair { get; set; }
    #endregion
    #endregion


    #region Methods

    protected override void OnEventBallTrajectoryChangedPlayerSelected(TeamGamePlayController vrpController, TeamGamePlayTrajectoryChangedInfo vrpInfo, PlayerScript vrpPlayerToReceiveBall, float vrpTimeToTarget, Vector3 vrpPositionReceiveBall) {
        // Updates only asked for, not caused by play, never reselect the receiver or rebuild the
        // crosshair.
        if (vrpInfo.Pr_TrajectoryUpdateReason == En_BallTrajectoryInvokeReason.ASKED_FOR_UPDATE) {
            return;
        }
        // The base call may set Pr_UseUpPass, so it must come before the force-data check below.
        base.OnEventBallTrajectoryChangedPlayerSelected(vrpController, vrpInfo, vrpPlayerToReceiveBall, vrpTimeToTarget, vrpPositionReceiveBall);
        if (Pr_IsSwipeAttack) {
            return;
        }
        //prepare for strike crosshair
        vrpController.Pr_CorsshairsManager.DestroyAllCrosshairs(Pr_IsTeamUp);
        Pr_CrosshairController = CrosshairController.CreateCrosshairAttack(false);
        Pr_Crosshair = vrpController.Pr_CorsshairsManager.AddController(vrpPlayerToReceiveBall, Pr_CrosshairController, false);
        Pr_Crosshair.Ev_Destroyed += OnCrosshairDragControllerDestroyed;
        //start crosshair
        CrosshairAccuracyInitData vrLocInitData = new CrosshairAccuracyInitData(PassValues.GetStartingScale(), PassValues.GetEndingScale(), PassValues.GetTimeFromMaxToMin(), true, vrpPlayerToReceiveBall.Pr_Strength.Pr_IsMotivated);
        CrosshairForceInitData vrLocData = CreateForceInitData(true);
        // An upward pass gets an accuracy-only crosshair; its timing comes from accuracy at
        // collision.
        if (Pr_UseUpPass) {
            vrLocData = null;
        }
        Pr_CrosshairController.Start(vrLocInitData, vrLocData, true, null);
    }

    void OnCrosshairDragControllerDestroyed(CrosshairRendererBase vrpScript) {
        // The handler detaches itself and only clears the field if it still refers to the
        // destroyed crosshair.
        vrpScript.Ev_Destroyed -= OnCrosshairDragControllerDestroyed;
        if (Pr_Crosshair == vrpScript) {
            Pr_Crosshair = null;
        }
    }

    public override void Reset() {
        base.Reset();
        if (Pr_Crosshair != null) {
            Pr_Crosshair.DestroyNow();
        }
    }


    public override bool OnPlayerCollidedWithBall(TeamGamePlayController vrpController, TeamGamePlayPlayerCollisionInfo vrpCollisionInfo) {
        // Without a crosshair controller, the contact is not handled.
        if (Pr_CrosshairController == null) {
            return false;
        }
        if ((Pr_Crosshair != null) && (!Pr_IsSwipeAttack)) {
            // For a crosshair-driven attack, the hit is accepted only after the drag ended and was
            // a movement drag; otherwise false is returned and the ball is not played.
            if ((Pr_Crosshair.Pr_DragState != En_DragState.Ended) || (!Pr_Crosshair.Pr_IsDragAsMovement)) {
                return false;
            }
        }

        Pr_CrosshairController.Stop();
        CrosshairDataInfo vrLocInfo = Pr_CrosshairController.GetCurrentDataInfo();
        if (vrLocInfo == null) {
            return false;
        }

        Vector3 vrLocPos = GetPassPosition(vrLocInfo.Pr_CrosshairLastPosition, vrLocInfo.Pr_AccuracyInfo.Pr_ValueRadius);
        float vrLocAcc = vrLocInfo.Pr_AccuracyInfo.Pr_ValueAccuracy;
        if (Pr_UseUpPass) {
            // Pass time is derived from accuracy alone, because this crosshair was started without
            // force data.
            OnPlayerCollidedWithBallForUpPass(vrpController, vrpCollisionInfo, vrLocPos, vrpController.Pass.GetPassTime(vrLocAcc), vrLocAcc);
            Reset();
            return true;
        }

        float vrLocStrikeTime = 0;
        bool vrLocWasOverflow = false;
        if (Pr_IsSwipeAttack) {
            // A swipe has no force reading, so the time comes from ball position, target and an
            // accuracy-based speed.
            vrLocStrikeTime = CalculateStrikePassTimeFromVelocity(vrpCollisionInfo.Pr_BallPosition, vrLocPos, vrpCollisionInfo.Pr_Player, vrLocInfo);
        } else {
            vrLocStrikeTime = vrLocInfo.Pr_ForceInfo.Pr_Value;
            vrLocWasOverflow = vrLocInfo.Pr_ForceInfo.Pr_WasOverflow;
        }
        // Reset runs only when StrikeToPosition reports success; on failure the crosshair state is
        // kept and false is returned.
        if (vrpCollisionInfo.Pr_Player.Pr_ActionStrikeNew.StrikeToPosition(vrpController.Pr_Ball, vrLocPos, vrLocAcc, vrLocStrikeTime, vrLocWasOverflow, PassValues)) {
            Reset();
            return true;
        }
        return false;
    }


    public override void OnCrosshairsControllersPassed(TeamGamePlayController vrpController, TeamGamePlayBase vrpInvokingController, CrosshairController vrpCrosshairController, CrosshairDragController vrpCrosshairDrag) {
        // The adopted controllers take the place of ones created here, so OnPlayerCollidedWithBall
        // reads them on contact.
        Pr_CrosshairController = vrpCrosshairController;
        Pr_Crosshair = vrpCrosshairDrag;
    }

    #endregion
}

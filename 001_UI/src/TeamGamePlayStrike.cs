/*
 * Shared logic for a team's attack hit. A receiver is chosen either from a trajectory change or
 * from a swipe through OnEventSwipeStrike, and both paths meet in OnEventPlayerSelected. That
 * method either prepares a strike or, for a deep receive position or a libero, switches to an
 * upward pass by setting Pr_UseUpPass. The flag then widens the accepted collider types and gates
 * OnPlayerCollidedWithBallForUpPass, while Pr_IsSwipeAttack blocks later trajectory-driven
 * selection. Reset clears both flags. Swipe strikes get their flight time from a speed picked
 * between MinSpeed and MaxSpeed according to accuracy.
 */
using UnityEngine;

public abstract class TeamGamePlayStrike : TeamGamePlayBase {
    /// <summary>
    /// Receives crosshair controllers handed over by another gameplay controller.
    /// </summary>
    public abstract void OnCrosshairsControllersPassed(TeamGamePlayController vrpController, TeamGamePlayBase vrpInvokingController, CrosshairController vrpCrosshairController, CrosshairDragController vrpCrosshairDrag);
    protected TeamGamePlayStrike() {

    }


    /// <summary>
    /// Range only limits the inspector slider; ModifySpeed can still lower the value used at
    /// runtime.
    /// </summary>
    [Range(5, 40f)]
    public float MinSpeed = 11f;
    [Range(5, 60f)]
    public float MaxSpeed = 15f;


    /// <summary>
    /// Keeps information if the strike was started by a swipe
    /// </summary>
    protected bool Pr_IsSwipeAttack { get; set; }
    /// <summary>
    /// Keeps information if player try to make top pass, in this case we do normal pass instead strike
    /// </summary>
    protected bool Pr_UseUpPass { get; set; }
    /// <summary>
    /// Stores position of playmaker during pass (for compatibility only in case that user used swipe)
    /// </summary>
    public Vector3 Pr_PlaymakerPositionDuringPass { get; set; }



    /// <summary>
    /// Strike colliders are always accepted; LowUp colliders are accepted only while an upward pass
    /// replaces the strike.
    /// </summary>
    protected override bool IsCorrectCollider(En_PlayerColliderType vrpType) {
        if (Pr_UseUpPass) {
            if (vrpType == En_PlayerColliderType.LowUp) {
                return true;
            }
        }
        return (vrpType == En_PlayerColliderType.Strike);
    }


    public override void OnEventBallTrajectoryChanged(TeamGamePlayController vrpController, TeamGamePlayTrajectoryChangedInfo vrpInfo) {
        // A swipe has already picked the receiver, so trajectory updates must not pick again.
        if (Pr_IsSwipeAttack) {
            return;
        }
        OnEventBallTrajectoryChangedSelectPlayer(vrpController, vrpInfo, En_PlayStageType.Strike);
    }
   
    /// <summary>
    /// Accuracy interpolates between the adjusted speeds. Example: MinSpeed 11, MaxSpeed 15 and
    /// playmaker z 3 give 6 and 10; accuracy 0.5 gives 8, and the time to cover the distance at
    /// that speed is clamped to be at least 0.
    /// </summary>
    protected virtual float CalculateStrikePassTimeFromVelocity(Vector3 vrpFromPosition, Vector3 vrpToPosition, PlayerScript vrpAttackingPlayer, CrosshairDataInfo vrpData) {
        float vrLocMinSpeed = MinSpeed;
        float vrLocMaxSpeed = MaxSpeed;
        //modify speed
        vrLocMinSpeed = ModifySpeed(vrLocMinSpeed, Pr_PlaymakerPositionDuringPass);
        vrLocMaxSpeed = ModifySpeed(vrLocMaxSpeed, Pr_PlaymakerPositionDuringPass);

        float vrLocAcc = vrpData.Pr_AccuracyInfo.Pr_ValueAccuracy;
        float vrLocUserSpeed = ((vrLocMaxSpeed - vrLocMinSpeed) * vrLocAcc) + (vrLocMinSpeed);
        float vrLocPassTimeFromVelocity = BallScript.CalculateTimeFromSpeed(vrpFromPosition, vrpToPosition, vrLocUserSpeed);
        float vrLocTimeToTarget = Mathf.Max(vrLocPassTimeFromVelocity, 0f);
        return vrLocTimeToTarget;
    }


    /// <summary>
    /// For |z| above 2, five units of speed are taken off for each unit beyond 2, with a floor of
    /// 5. Example: z 2.4 turns 15 into 13; z 4 turns 11 into 5. Within |z| 2 the speed is returned
    /// unchanged, without the floor.
    /// </summary>
    protected virtual float ModifySpeed(float vrpSpeed, Vector3 vrpPlaymakerPosition) {
        float vrLocSpeedModificator = Mathf.Abs(vrpPlaymakerPosition.z);
        if (vrLocSpeedModificator > 2) {
            vrLocSpeedModificator -= 2;
            vrpSpeed -= 5 * vrLocSpeedModificator;
            return Mathf.Max(vrpSpeed, 5);
        }

        return vrpSpeed;
    }

    public virtual void OnEventSwipeStrike(TeamGamePlayController vrpController, PlayerScript vrpPlayerToReceiveBall, float vrpTimeToTarget, Vector3 vrpPositionReceiveBall, float vrpPercentPassStrength, Vector3? vrpImitatedStrikeTarget = null, float vrpTimeToTargetImitated = -1f) {
        // The flag is set before delegating, so OnEventPlayerSelected passes swipe mode on to the
        // strike preparation.
        Pr_IsSwipeAttack = true;
        TeamStrikeSelectedInfo vrLocInfo = new TeamStrikeSelectedInfo(vrpPlayerToReceiveBall, vrpPositionReceiveBall, vrpPercentPassStrength);
        vrLocInfo.Pr_ImitatedTarget = vrpImitatedStrikeTarget;
        vrLocInfo.Pr_ImitatedTime = vrpTimeToTargetImitated;
        OnEventPlayerSelected(vrpController, vrpPlayerToReceiveBall, vrpTimeToTarget, vrpPositionReceiveBall, vrLocInfo);
    }


    protected override void OnEventBallTrajectoryChangedPlayerSelected(TeamGamePlayController vrpController, TeamGamePlayTrajectoryChangedInfo vrpInfo, PlayerScript vrpPlayerToReceiveBall, float vrpTimeToTarget, Vector3 vrpPositionReceiveBall) {
        // The strike info uses the touch's supposed target and pass strength, while the player is
        // prepared on vrpPositionReceiveBall.
        TeamStrikeSelectedInfo vrLocInfo = new TeamStrikeSelectedInfo(vrpPlayerToReceiveBall, vrpInfo.Pr_TouchBallInfo.Pr_SupposedTarget, vrpInfo.Pr_TouchBallInfo.Pr_PercentPassStrenght);
        OnEventPlayerSelected(vrpController, vrpPlayerToReceiveBall, vrpTimeToTarget, vrpPositionReceiveBall, vrLocInfo);
    }



    protected virtual void OnEventPlayerSelected(TeamGamePlayController vrpController, PlayerScript vrpPlayerToReceiveBall, float vrpTimeToTarget, Vector3 vrpPositionReceiveBall, TeamStrikeSelectedInfo vrpStrikeInfo) {
        // The action player id is recorded before the branch, so it is set for both a strike and
        // an upward pass.
        Pr_PlayerIdForAction = vrpPlayerToReceiveBall.Pr_PlayerInfo.Pr_PlayerId;
        // A receive point more than 4.5 from the center in z, or a libero receiver, makes an
        // upward pass instead; in that case TeamStrikerSelected is not raised.
        if ((Mathf.Abs(vrpPositionReceiveBall.z) > 4.5f) || (vrpPlayerToReceiveBall.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_PlayerMatchPosition.Libero)) {
            Pr_UseUpPass = true;
            vrpPlayerToReceiveBall.Pr_Movement.StopMovement();
            vrpPlayerToReceiveBall.Pr_Movement.MovePlayerToPosition(vrpPositionReceiveBall, En_PlayerMovementType.NORMAL, false, false);
            vrpPlayerToReceiveBall.Pr_ActionPass.PrepareForPassTopOnPosition(vrpPositionReceiveBall, vrpTimeToTarget);
            return;
        }
        InvokeEvent(En_EventsNames.TeamStrikerSelected, vrpStrikeInfo, this);
        vrpPlayerToReceiveBall.Pr_ActionStrikeNew.PrepareForStrikeOnPosition(vrpPositionReceiveBall, vrpTimeToTarget, vrpController.Pr_Ball, false, Pr_IsSwipeAttack);
    }


    /// <summary>
    /// Does nothing unless OnEventPlayerSelected switched this attack to an upward pass.
    /// </summary>
    public void OnPlayerCollidedWithBallForUpPass(TeamGamePlayController vrpController, TeamGamePlayPlayerCollisionInfo vrpCollisionInfo, Vector3 vrpPassPosition, float vrpTimeToTarget, float vrpAccuracyValue) {
        if (Pr_UseUpPass) {
            vrpCollisionInfo.Pr_Player.Pr_ActionPass.PassToPosition(vrpController.Pr_Ball, vrpPassPosition, vrpTimeToTarget, false, vrpAccuracyValue, vrpController.Pass.PassValues, false, true);
        }
    }


    public override void Reset() {
        base.Reset();
        // Pr_PlaymakerPositionDuringPass is not reset here, so its last value stays until it is
        // set again.
        Pr_UseUpPass = false;
        Pr_IsSwipeAttack = false;
    }

    /// <summary>
    /// Uses the same PassValues timing settings as the serve; the flag decides whether force starts
    /// on crosshair movement.
    /// </summary>
    public virtual CrosshairForceInitData CreateForceInitData(bool vrpStartForceOnPositionChanged) {
        CrosshairForceInitData vrLocData = new CrosshairForceInitData(PassValues.GetBestTimeValue(), PassValues.GetWorstTimeValue(), PassValues.GetForceTimeFromMaxToMin(), PassValues.UserForceSecondFunction, PassValues.ForcePercentStartSecondFunctionOn, PassValues.ForceTimeValueStartSecondFunction);
        vrLocData.Pr_StartForceOnPositionChanged = vrpStartForceOnPositionChanged;
        return vrLocData;
    }
}

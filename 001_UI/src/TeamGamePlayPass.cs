/*
 * Shared pass-stage logic for a team. When the ball's trajectory changes, it picks a receiving
 * player and announces that player as striker; later, when that player's collider meets the ball,
 * the stored pass info drives the pass. The time-to-target is kept as an absolute deadline on
 * Time.time and read back as remaining seconds by the trick checks, the swipe pass timing and the
 * second-ball strike. Pr_PositionReceiveBall and Pr_PlayerIdForAction must be set before the trick
 * and second-ball helpers run, because those helpers read them; the user subclass sets both. Reset
 * clears the pass info and the swipe and up-strike flags. TeamGamePlayPassInfo holds the target,
 * flight time, radius percent and follow-up flag for one pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class TeamGamePlayPass : TeamGamePlayBase
{
    #region Properties

    public TeamGamePlayPassInfo Pr_PassInfo
    {
        get;
        set;
    }
    /// <summary>
    /// When true, the collider check accepts only Strike colliders instead of Worst ones;
    /// StrikeFromSecondBallIfCan sets it and Reset clears it.
    /// </summary>
    protected bool Pr_UseUpStrike
    {
        get;
        set;
    }
    /// <summary>
    /// Set by InvokeSwipeIntentionEvent and cleared by InvokeSwipeEvent and Reset; the user
    /// subclass reads it at the touch to decide whether to reuse the stored pass target and time.
    /// </summary>
    protected bool Pr_SwipeIntended = false;
    protected bool Pr_UsingSwipePass
    {
        get;
        set;
    }
    /// <summary>
    /// Absolute game time at which the ball reaches the receiver; storing it as absolute lets the
    /// remaining time shrink without further updates.
    /// </summary>
    private float vrcTimeToTarget
    {
        get;
        set;
    }
    protected Vector3 Pr_PositionReceiveBall { get; set; }
    /// <summary>
    /// Pass strength fraction of the last touch, captured on trajectory change; GetSwipePassTime
    /// uses it to lower the swipe speed range.
    /// </summary>
    protected float Pr_PercentPassStrenghtInfoReceiveDefend { get; set; }

    #endregion

    #region TeamGamePlayBase overrides

    /// <summary>
    /// Picks which player collider counts as a touch for this stage: Strike colliders once the
    /// second-ball up-strike has been chosen, Worst colliders otherwise.
    /// </summary>
    protected override bool IsCorrectCollider(En_PlayerColliderType vrpType)
    {
        if(Pr_UseUpStrike == true)
        {
            return vrpType == En_PlayerColliderType.Strike;
        }
        return vrpType == En_PlayerColliderType.Worst;
    }

    /// <summary>
    /// Turns a relative time into a deadline; e.g. at Time.time 10 with 1.5 s the deadline becomes
    /// 11.5.
    /// </summary>
    protected virtual void SetCurrentTimeToHandleBall(float vrpTimeToTarget)
    {
        vrcTimeToTarget = Time.time + vrpTimeToTarget;
    }

    /// <summary>
    /// Remaining seconds until the deadline; the value goes negative once the deadline has passed,
    /// e.g. a deadline of 11.5 read at 12 gives -0.5.
    /// </summary>
    protected virtual float GetCurrentTimeToHandleBall()
    {
        return vrcTimeToTarget - Time.time;
    }

    /// <summary>
    /// Records the touch's pass strength when the info carries one, then hands receiver selection
    /// to the base class for the Pass stage; a null info keeps the previous strength.
    /// </summary>
    public override void OnEventBallTrajectoryChanged(TeamGamePlayController vrpController, TeamGamePlayTrajectoryChangedInfo vrpInfo)
    {
        if ((vrpInfo != null) && (vrpInfo.Pr_TouchBallInfo != null))
        {
            Pr_PercentPassStrenghtInfoReceiveDefend = vrpInfo.Pr_TouchBallInfo.Pr_PercentPassStrenght;
        }
        base.OnEventBallTrajectoryChangedSelectPlayer(vrpController, vrpInfo, En_PlayStageType.Pass);
    }

    /// <summary>
    /// Keeps the base class position within the radius but forces its height to the second-pass
    /// height constant.
    /// </summary>
    protected override Vector3 GetPassPosition(Vector3 vrpCenter, float vrpRadius)
    {
        Vector3 vcRet = base.GetPassPosition(vrpCenter, vrpRadius);
        vcRet.y = MatchConstants.SECOND_PASS_HEIGHT;

        return vcRet;
    }

    /// <summary>
    /// Announces the chosen receiver as team striker with weight 1 and tells the player to prepare
    /// a strike at the receive position within the given time.
    /// </summary>
    protected override void OnEventBallTrajectoryChangedPlayerSelected(TeamGamePlayController vrpController, TeamGamePlayTrajectoryChangedInfo vrpInfo, PlayerScript vrpPlayerToReceiveBall, float vrpTimeToTarget, Vector3 vrpPositionReceiveBall)
    {
        InvokeEvent(En_EventsNames.TeamStrikerSelected, new TeamStrikeSelectedInfo(vrpPlayerToReceiveBall, vrpPositionReceiveBall, 1.0f), this);
        InvokeEvent(En_EventsNames.PlayerPreparingForStrike, vrpPositionReceiveBall, new PlayerActionStrikeInfo(vrpController.Pr_TeamId, vrpTimeToTarget));
    }

    #endregion

    #region Public methods
    /// <summary>
    /// A trick needs a resolved player who is nominally the setter and a receive position within 2
    /// units of z = 0. If requested, the player must also not be in the second line. For example, a
    /// receive z of -2.3 fails. When no player is passed in, the one with Pr_PlayerIdForAction is
    /// looked up.
    /// </summary>
    public bool IsTrickPossible(TeamGamePlayController vrpController, bool vrpCheckWithSecondLine, PlayerScript vrpPlayer)
    {
        PlayerScript vcaPlayer = (vrpPlayer != null) ? vrpPlayer : (GetPlayerWithId(Pr_PlayerIdForAction, vrpController));

        if (vcaPlayer == null || Mathf.Abs(Pr_PositionReceiveBall.z) > 2.0f || vcaPlayer.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition != En_PlayerPositionName.SETTER ||
            (vrpCheckWithSecondLine && vrpController.Pr_CurrentPositionSet.IsPlayerFromSecondLine(vcaPlayer)))
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Compares the time the player needs for an up-strike at the receive position with the time
    /// left to handle the ball; e.g. 0.8 s needed with 0.6 s left returns false, and equal times
    /// pass.
    /// </summary>
    public bool IsTrickTimePossible(TeamGamePlayController vrpController, PlayerScript vrpPlayer)
    {
        PlayerScript vcaPlayer = (vrpPlayer != null) ? vrpPlayer : (GetPlayerWithId(Pr_PlayerIdForAction, vrpController));
        float vcTime = vcaPlayer.Pr_ActionStrikeUp.GetTimeForStrikeOnPosition(Pr_PositionReceiveBall);

        if (vcTime > GetCurrentTimeToHandleBall())
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Resolves the action player once and runs the role and position check first; the timing check
    /// is evaluated only when that passes.
    /// </summary>
    public virtual bool CanStrikeFromSecondBall(TeamGamePlayController vrpController, bool vrpCheckWithSecondLine)
    {
        PlayerScript vcaPlayer = GetPlayerWithId(Pr_PlayerIdForAction, vrpController);

        if (IsTrickPossible(vrpController, vrpCheckWithSecondLine, vcaPlayer) == false)
        {
            return false;
        }
        return IsTrickTimePossible(vrpController, vcaPlayer);
    }

    #endregion

    #region Protected methods
    /// <summary>
    /// With vrpCheckCondition false, no checks run and the strike is forced. The pass animation is
    /// cancelled before the up-strike is prepared. Setting Pr_UseUpStrike switches the accepted
    /// collider to Strike for the coming touch.
    /// </summary>
    protected virtual bool StrikeFromSecondBallIfCan(TeamGamePlayController vrpController, bool vrpCheckCondition)
    {
        if (vrpCheckCondition && (CanStrikeFromSecondBall(vrpController, false) == false))
        {
            return false;
        }
        PlayerScript vcaPlayer = GetPlayerWithId(Pr_PlayerIdForAction, vrpController);

        vcaPlayer.Pr_ActionPass.CancelAnimation();
        vcaPlayer.Pr_ActionStrikeUp.PrepareForStrikeOnPosition(Pr_PositionReceiveBall, GetCurrentTimeToHandleBall(), vrpController.Pr_CurrentPositionSet.IsPlayerFromSecondLine(vcaPlayer));
        Pr_UseUpStrike = true;

        return true;
    }
    /// <summary>
    /// Asks the controller for the players usable within the overall pass time, passing the action
    /// player's id along, and returns the one the receiver selector finds closest to the position;
    /// the distance output is discarded.
    /// </summary>
    protected virtual PlayerScript FindPlayerForStrikeFromPosition(TeamGamePlayController vrpController, Vector3 vrpPosition, float vrpOverallTimeToPass)
    {
        List<PlayerScript> vcPlaying = vrpController.CreatePlayingPlayersList(null, vrpOverallTimeToPass, false, Pr_PlayerIdForAction);
        float vcfToBest = 0.0f;
        PlayerScript vcaPlayerToStrike = vrcSelectReceivingPlayer.FindClosestPlayerToTarget(vrpPosition, out vcfToBest, vcPlaying);

        return vcaPlayerToStrike;
    }
    /// <summary>
    /// Picks a random attacking-position player outside the exclusion list as a decoy and moves
    /// their position 2.25 units toward the net for the team, where the decoy prepares a strike.
    /// Returns that position with the jump time, or (null, -1) when no free player remains.
    /// </summary>
    protected virtual Tuple<Vector3?, float> FindPlayerAndStrikeImitating(TeamGamePlayController vrpController, List<PlayerScript> vrpExcludedPlayers, Vector3 vrpCorrectPosition, float vrpOverallTimeToPass)
    {
        List<PlayerScript> vcaPlayersAtAttackingPositionSetters = vrpController.Pr_CurrentPositionSet.GetPlayersForAttack(vrpController.Pr_PlayingPlayers, null, false);
        List<PlayerScript> vcaFreePlayers = vcaPlayersAtAttackingPositionSetters.FindAll(delegate (PlayerScript vrlPlayer)
        {
            return (vrpExcludedPlayers.Contains(vrlPlayer) == false);
        });

        if ((vcaFreePlayers == null) || (vcaFreePlayers.Count == 0))
        {
            return Tuple.Create<Vector3?, float>(null, -1.0f);
        }

        int vcSelectedIndex = UnityEngine.Random.Range(0, vcaFreePlayers.Count - 1);
        vcSelectedIndex = Mathf.Clamp(vcSelectedIndex, 0, vcaFreePlayers.Count - 1);
        PlayerScript vcaSelectedPlayer = vcaFreePlayers[vcSelectedIndex];
        Vector3 vcMovedBackPos = vcaSelectedPlayer.transform.position;

        vcMovedBackPos = MoveVectorForwardToNetForTeam(vcMovedBackPos, 2.25f);
        float vcTimeToStrike = SetImitatingPlayerSwipeToAttack(vrpController, vcMovedBackPos, vrpOverallTimeToPass, vcaSelectedPlayer);

        return Tuple.Create< Vector3?, float>(vcMovedBackPos, vcTimeToStrike);
    }
    /// <summary>
    /// Flight time is the largest of three values: travel time at the swipe speed, the attacker's
    /// strike sequence time minus the time left plus 0.25 s, and a 0.3 s floor. E.g. travel 0.5 s,
    /// sequence 1.2 s and 0.6 s left give a wait of 0.85 s, so 0.85 s is used.
    /// </summary>
    protected virtual float CalculateSwipePassTime(Vector3 vrpFromPosition, Vector3 vrpToPosition, PlayerScript vrpAttackingPlayer, CrosshairDataInfo vrpData)
    {
        float vcfComingTime = GetCurrentTimeToHandleBall();
        float vcfToWait = vrpAttackingPlayer.Pr_ActionStrikeNew.GetTimeSequenceForStrikeOnPostion(vrpToPosition, 0) - vcfComingTime + 0.25f;
        float vcfSpeed = GetSwipePassTime(vrpData);
        float vcfTime = BallScript.CalculateTimeFromSpeed(vrpFromPosition, vrpToPosition, vcfSpeed);
        float vcfTimeToPass = Mathf.Max(Mathf.Max(vcfTime, vcfToWait), 0.3f);

        return vcfTimeToPass;
    }
    /// <summary>
    /// Despite the names, these values are speeds in metres per second. Crosshair accuracy maps
    /// linearly onto the strength-reduced range; e.g. min 6 and max 12 at accuracy 0.5 give 9.
    /// </summary>
    protected virtual float GetSwipePassTime(CrosshairDataInfo vrpInfo)
    {
        float vcfMinPassTime = PassValues.GetPassMinSpeedMetersPerSecond();
        float vcfMaxPassTime = PassValues.GetPassMaxSpeedMetersPerSecond();

        vcfMinPassTime = ModifySpeed(vcfMinPassTime, Pr_PercentPassStrenghtInfoReceiveDefend);
        vcfMaxPassTime = ModifySpeed(vcfMaxPassTime, Pr_PercentPassStrenghtInfoReceiveDefend);
        float vcPercent = vrpInfo.Pr_AccuracyInfo.Pr_ValueAccuracy;
        float vcfSpeed = (vcfMaxPassTime - vcfMinPassTime)*vcPercent + vcfMinPassTime;

        return vcfSpeed;
    }
    /// <summary>
    /// Lowers a speed by up to 4 for weak passes, with a floor of 2; e.g. speed 10 at strength 0.25
    /// gives 10 - 4*0.75 = 7, and speed 5 at strength 0 gives max(2, 1) = 2.
    /// </summary>
    protected virtual float ModifySpeed(float vrpSpeed, float vrpPercentPassStrength)
    {
        float vcfPercent = 1.0f - vrpPercentPassStrength;
        return Mathf.Max(2.0f, (vrpSpeed - 4.0f*vcfPercent));
    }
    /// <summary>
    /// Hands the swipe attack, with any decoy position and time, to the controller's strike stage,
    /// then passes this stage's crosshair controller and the drag controller on to it.
    /// </summary>
    protected virtual void SetSwipePlayerToAttack(TeamGamePlayController vrpController, Vector3 vrpPosition, float vrpOverallTimeToPass, float vrpPercentPassStrength, PlayerScript vrpPlayer,
                                                  Vector3? vrpImitatedStrikePosition, CrosshairDragController vrpDragController, float vrpTimeToImitatedTarget = -1.0f)
    {
        TeamGamePlayStrike vcStrike = vrpController.Strike;

        vcStrike.OnEventSwipeStrike(vrpController, vrpPlayer, vrpOverallTimeToPass, vrpPosition, vrpPercentPassStrength, vrpImitatedStrikePosition, vrpTimeToImitatedTarget);
        vcStrike.OnCrosshairsControllersPassed(vrpController, this, Pr_CrosshairController, vrpDragController);
    }

    /// <summary>
    /// Stores on the strike stage where the passer stood at the moment of the pass.
    /// </summary>
    protected virtual void OnPassMade(TeamGamePlayController vrpController, PlayerScript vrpPlayer)
    {
        TeamGamePlayStrike vcStrike = vrpController.Strike;
        vcStrike.Pr_PlaymakerPositionDuringPass = vrpPlayer.transform.position;
    }
    /// <summary>
    /// Jump time is the later of the decoy's own strike sequence time and the overall pass time
    /// minus a random 0.2 to 0.5 s; e.g. sequence 1.0 s, pass 1.6 s and random 0.3 give 1.3 s.
    /// </summary>
    protected virtual float SetImitatingPlayerSwipeToAttack(TeamGamePlayController vrpController, Vector3 vrpPosition, float vrpOverallTimeToPass, PlayerScript vrpPlayer)
    {
        float vcfTimeToJump = Mathf.Max(vrpPlayer.Pr_ActionStrikeNew.GetTimeSequenceForStrikeOnPostion(vrpPosition, vrpOverallTimeToPass), vrpOverallTimeToPass - UnityEngine.Random.Range(0.2f, 0.5f));

        vrpPlayer.Pr_ActionStrikeNew.PrepareForStrikeOnPosition(vrpPosition, vcfTimeToJump, vrpController.Pr_Ball, true, true);

        return vcfTimeToJump;
    }

    /// <summary>
    /// A swipe needs a nominal setter within 2.5 units of z = 0; the given ball position is used
    /// when supplied, otherwise the player's current position.
    /// </summary>
    public bool IsSwipePossible(PlayerScript vrpPlayer, Vector3? vrpBallPosition = null)
    {
        bool vcInCorrectArea = ((vrpPlayer.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition.Equals(En_PlayerPositionName.SETTER)) && (Mathf.Abs((vrpBallPosition != null) ? vrpBallPosition.Value.z : vrpPlayer.Pr_PlayerInfo.Pr_CurrentPosition.z) < 2.5f));

        return vcInCorrectArea;
    }
    /// <summary>
    /// Without stored pass info the touch is refused; otherwise the touching player passes to the
    /// stored position and time, and the pass action's result is returned.
    /// </summary>
    public override bool OnPlayerCollidedWithBall(TeamGamePlayController vrpController, TeamGamePlayPlayerCollisionInfo vrpCollisionInfo)
    {
        if (Pr_PassInfo == null)
        {
            return false;
        }
        bool vcRetVal = vrpCollisionInfo.Pr_Player.Pr_ActionPass.PassToPosition(vrpController.Pr_Ball, Pr_PassInfo.Pr_PassPosition, Pr_PassInfo.Pr_PassTime, false, Pr_PassInfo.Pr_PercentRadius,
                                                                                PassValues, Pr_PassInfo.Pr_ShouldNotNextPlayerGoToBall, false);

        return vcRetVal;
    }

    /// <summary>
    /// Runs the base reset first, then clears the per-rally pass state so the next touch starts
    /// with Worst colliders and no swipe.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        Pr_PassInfo = null;
        Pr_UsingSwipePass = false;
        Pr_UseUpStrike = false;
        Pr_SwipeIntended = false;
    }

    protected void InvokeSwipeIntentionEvent()
    {
        Pr_SwipeIntended = true;
        Pr_EventsManager.InvokeEvent(En_EventsNames.SwipeIntention, null, this);
    }

    protected void InvokeSwipeEvent()
    {
        Pr_SwipeIntended = false;
        Pr_EventsManager.InvokeEvent(En_EventsNames.Swipe, null, this);
    }

    #endregion
}

public class TeamGamePlayPassInfo
{
    #region Properties

    public bool Pr_ShouldNotNextPlayerGoToBall
    {
        get;
        set;
    }
    public Vector3 Pr_PassPosition
    {
        get;
        set;
    }
    public float Pr_PassTime
    {
        get;
        set;
    }
    public float Pr_PercentRadius
    {
        get;
        set;
    }
    #endregion
}

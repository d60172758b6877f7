/*
 * Runs a player's trick strike in two stages: PrepareForStrikeOnPosition walks the player to the
 * target and starts a delayed animation timer, then TrickToPosition sends the ball up toward a
 * point over the net. The timer is a LerpScript advanced in FixedUpdate, and its two callbacks
 * lock or free the player's movement and gaze. The timer also raises Pr_IsAnimationReady, which
 * TrickToPosition requires. So Prepare must run first, or every strike attempt returns false. Both
 * stages report through game events.
 */
using UnityEngine;

public class PlayerActionStrikeUp : PlayerActionBase
{
    /// <summary>
    /// Holds the ball flight time passed to the last PrepareForStrikeOnPosition call.
    /// </summary>
    public float Pr_BallTimeToEndPos
    {
        get;
        internal set;
    }
    /// <summary>
    /// False from PrepareForStrikeOnPosition until the timer passes its threshold in
    /// OnLerpValueChanged.
    /// </summary>
    protected bool Pr_IsAnimationReady
    {
        get;
        set;
    }

    private LerpScript vrcStrikeAnimLerp;
    private float vrcStartTime;

    /// <summary>
    /// Creates the timer and subscribes both handlers once, so a single timer serves every strike
    /// of this component.
    /// </summary>
    void Awake()
    {
        vrcStrikeAnimLerp = new LerpScript();
        vrcStrikeAnimLerp.Ev_StateChanged += OnLerpStateChanged;
        vrcStrikeAnimLerp.Ev_ValueChanged += OnLerpValueChanged;
    }
    /// <summary>
    /// The incoming vrpTimeToTarget is ignored and overwritten from the computed speed, and the
    /// ball is aimed at the point over the net, not at vrpPosition.
    /// </summary>
    public bool TrickToPosition(BallScript vrpBall, Vector3 vrpPosition, float vrpTimeToTarget, bool vrpWasForceOverflow, float vrpPercentRadiusAccuracy, TeamPassValues vrpPassValues, bool vrpNextPlayerShoudlntGoToBall = false, bool vrpTurnOffToFarBall = false)
    {
        if (!Pr_IsAnimationReady)
            return false;

        if (Pr_Player == vrpBall.Pr_LastPlayerTouchedBall)
        {
            return false;
        }

        if (!CanStartAnimation())
        {
            return false;
        }

        Pr_Player.Pr_Movement.StopMovement();

        // Drops the height so the distances below are measured on the ground plane.
        Vector3 vlPlayerPosition = new Vector3(Pr_Player.transform.position.x, 0, Pr_Player.transform.position.z);

        // Takes the distance from the player to where the player-to-target line crosses z = 0,
        // then moves that far along the line toward the target.
        float vlStartingDistance = Vector3.Distance(vlPlayerPosition, MoveTowardsNet(vlPlayerPosition, vrpPosition));
        Vector3 vlStartingPos = Vector3.MoveTowards(vlPlayerPosition, vrpPosition, vlStartingDistance);

        float vlStrikingDistance = Vector3.Distance(new Vector3(vlStartingPos.x, 0, vlStartingPos.z), vrpPosition);

        // For a striking distance of 5, the ball goes to height 2.72 at speed 10.
        float vlPositionOverNet = GetPositionOverTheNetFromDistance(vlStrikingDistance);
        float vlMoveSpeed = GetSpeedFromDistance(vlStrikingDistance);

        vlStartingPos.Set(vlStartingPos.x, vlPositionOverNet, vlStartingPos.z);

        vrpTimeToTarget = BallScript.CalculateTimeFromSpeed(vlPlayerPosition, vlStartingPos, vlMoveSpeed);

        Vector3 vlBallVelocity = vrpBall.CalculateBestThrowSpeed(vlStartingPos, vrpTimeToTarget);

        PlayerTouchedBallInfo vlBallInfo = new PlayerTouchedBallInfo();
        vlBallInfo.Pr_BallVelocity = vlBallVelocity;
        vlBallInfo.Pr_TouchType = En_PlayerTouchType.Strike;
        vlBallInfo.Pr_IsTrickStrike = true;
        vlBallInfo.Pr_PlayerTouched = Pr_Player;
        vlBallInfo.Pr_TargetPostion = vlStartingPos;
        vlBallInfo.Pr_TargetTime = vrpTimeToTarget;
        vlBallInfo.Pr_SupposedTarget = vlStartingPos;
        vlBallInfo.Pr_SupposedTargetTime = vrpTimeToTarget;
        vlBallInfo.Pr_ShoudnotGoToBall = vrpNextPlayerShoudlntGoToBall;
        vlBallInfo.Pr_PercentAccuracy = vrpPercentRadiusAccuracy;
        vlBallInfo.Pr_TimeActionWorstValue = vrpPassValues.GetLongestTimeValue();
        vlBallInfo.Pr_PercentPassStrenght = PlayerTouchedBallInfo.CalculatePercentOfPassStrenght(vrpTimeToTarget, vrpPassValues);

        // Each step below runs only after all three checks above pass.
        Pr_Player.UpdateTimeLastAction();

        vrpBall.ResetBallVelocity();
        vrpBall.AddForce(vlBallVelocity, vrpTimeToTarget);
        Pr_Player.Pr_Sound.PlayBallBounceTop();

        // The Previous event is raised before the main touch event, so its listeners see the touch
        // first.
        InvokeEvent(En_EventsNames.PlayerTouchedBallPrevious, vlBallInfo, Pr_Player);
        InvokeEvent(En_EventsNames.PlayerTouchedBall, vlBallInfo, Pr_Player);

        // Second-line players still strike, but an error event follows 0.25 s later.
        if (Pr_Player.Pr_TeamScript.Pr_Positions.Pr_CurrentPositionSet.IsPlayerFromSecondLine(Pr_Player))
        {
            InvokeEventDelayed(En_EventsNames.PlayerMadeErrorTrickStrike, Pr_Player, this, .25f);
        }
        return true;
    }
    private float GetPositionOverTheNetFromDistance(float vrpDistance)
    {
        return 0.06999f * vrpDistance + 2.37f;
    }
    /// <summary>
    /// Linear between the clamps, so speed is 5 at distance 1, 15 at distance 9, and never outside
    /// 5 to 15.
    /// </summary>
    private float GetSpeedFromDistance(float vrpDistance)
    {
        if (vrpDistance < 1f)
            return 5f;
        if (vrpDistance > 9f)
            return 15f;
        return 1.25f * vrpDistance + 3.75f;
    }
    Vector3 MoveTowardsNet(Vector3 vrpStartingPos, Vector3 vrpEndingPos)
    {
        // Equal x means a vertical line, whose slope would divide by zero, so the crossing is
        // taken directly at that x.
        if (Mathf.Approximately(vrpStartingPos.x, vrpEndingPos.x))
            return new Vector3(vrpStartingPos.x, 0, 0);

        // Fits the line z = a·x + b and solves for z = 0; from (1,0,2) toward (3,0,-2), a = -2, b
        // = 4, so it returns x = 2.
        float a = (vrpEndingPos.z - vrpStartingPos.z) / (vrpEndingPos.x - vrpStartingPos.x);
        float b = vrpStartingPos.z - a * vrpStartingPos.x;
        float x = -b / a;
        return new Vector3(x, 0, 0);
    }

    /// <summary>
    /// True when the ball is more than 0.65 from the player, with the ball's height set to zero.
    /// </summary>
    bool IsBallToFar(BallScript vrpBall)
    {
        Vector3 vlBallPosition = vrpBall.transform.position;
        Vector3 vlPlayerPosition = Pr_Player.transform.position;
        vlBallPosition.y = 0;

        float vlBallToPlayerDistance = Vector3.Distance(vlBallPosition, vlPlayerPosition);

        return vlBallToPlayerDistance > .65f;
    }

    /// <summary>
    /// The timer only advances here, so its callbacks fire on physics steps.
    /// </summary>
    void FixedUpdate()
    {
        vrcStrikeAnimLerp.OnUpdateFunctionCalled();
    }

    /// <summary>
    /// Returns the longer of the walk time at normal speed and Pr_TimeTrick; a 0.8 s walk with a
    /// 1.2 s trick gives 1.2.
    /// </summary>
    public float GetTimeForStrikeOnPosition(Vector3 vrpTarget)
    {
        Vector3 vlTargetPosition = new Vector3(vrpTarget.x, Pr_Player.transform.position.y, vrpTarget.z);

        float vlTimeForStrike = Pr_TimeTrick;
        float speed = Pr_Player.Pr_Movement.GetPlayerMovementSpeedDependOfType(En_PlayerMovementType.NORMAL);

        float vlTimeForMove = Pr_Player.Pr_Movement.CalculateTimePlayerNeedToGetToPosition(Pr_Player.transform.position, vlTargetPosition, speed);

        return Mathf.Max(vlTimeForMove, vlTimeForStrike);
    }

    public void PrepareForStrikeOnPosition(Vector3 vrpTarget, float vrpTimeToTarget, bool vrpIsPlayerFromSecondLine)
    {
        Pr_IsAnimationReady = false;

        Vector3 vlPos = vrpTarget;

        InvokeEvent(En_EventsNames.TeamStrikerSelected, new TeamStrikeSelectedInfo(Pr_Player, vrpTarget, 1f), this);

        // Starts the animation so that it ends as the ball arrives; if Pr_TimeTrick is longer than
        // the flight time, the delay clamps to zero and it starts at once.
        float vlMoveAnimDelayTime = vrpTimeToTarget - Pr_TimeTrick;
        vlMoveAnimDelayTime = Mathf.Max(vlMoveAnimDelayTime, 0);
        Pr_BallTimeToEndPos = vrpTimeToTarget;
        InvokeEvent(En_EventsNames.PlayerPreparingForStrike, vrpTarget, new PlayerActionStrikeInfo(this, vrpIsPlayerFromSecondLine));

        vrcStartTime = Time.fixedTime;

        Pr_Player.Pr_Movement.MovePlayerToPosition(vlPos, En_PlayerMovementType.NORMAL, false, false);

        float vlAnimationTime = Pr_Player.Pr_Animation.GetAnimationTime(En_PlayerAnimationType.Trick);

        vrcStrikeAnimLerp.StartLerpDelayed(vlMoveAnimDelayTime, vlAnimationTime);
    }
    void OnLerpValueChanged(LerpScript vrpScript, bool vrpForward, float vrpTime)
    {
        if (vrpScript == vrcStrikeAnimLerp)
        {
            // Readiness arrives 0.35 s before Pr_TimeTrick, or at once when Pr_TimeTrick is 0.35
            // or less.
            if (vrpTime > Mathf.Max(0f, Pr_TimeTrick - 0.35f))
            {
                Pr_IsAnimationReady = true;
                Pr_Player.Pr_Animation.SetLookLocked(true);
            }
        }
    }
    bool IsTeamUp()
    {
        return Pr_Player.Pr_TeamScript.IsTeamUp;
    }
    /// <summary>
    /// The player is frozen and animating while the timer runs. At its end, movement returns and
    /// the gaze is freed to follow the ball.
    /// </summary>
    void OnLerpStateChanged(LerpScript vrpScript, bool vrpForward, bool vrpStarted)
    {
        if (vrpScript == vrcStrikeAnimLerp)
        {
            if (vrpStarted)
            {
                Pr_Player.Pr_Movement.Pr_CantMove = true;
                Pr_Player.Pr_Animation.StartTrickAnimation();
            }
            else
            {
                Pr_Player.Pr_Movement.Pr_CantMove = false;
                Pr_Player.Pr_Animation.SetLookLocked(false);
                Pr_Player.Pr_Animation.LookAtBall();
            }
        }
    }
}

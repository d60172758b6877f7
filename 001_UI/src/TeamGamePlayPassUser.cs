/*
 * Drives a human player's pass. Once a receiver is chosen, a setter crosshair is created for the
 * user to drag, and the shape of that drag decides what the touch does. When the drag crosses the
 * net, OnCrosshairPassedNet does one of four things: builds a swipe pass to a striker with a
 * random decoy, records a swipe intention, prepares a second-ball trick, or flags a late trick for
 * a random pass. OnPlayerCollidedWithBall then carries out what was prepared, or passes to the
 * crosshair's last position, and calls Reset, which also destroys the live crosshair. Pr_Crosshair
 * is nulled when its renderer reports destruction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TeamGamePlayPassUser : TeamGamePlayPass
{
    /// <summary>
    /// Receiver chosen on the last trajectory change; the swipe, trick and setter checks use it
    /// after the crosshair crosses the net.
    /// </summary>
    private PlayerScript Pr_CurrentPlayerToRecieveBall;

    #region Properties

    protected CrosshairDragController Pr_Crosshair
    {
        get;
        set;
    }

    protected CrosshairForceInitData Pr_ForceInitData
    {
        get;
        set;
    }
    /// <summary>
    /// Makes OnCrosshairPassedNet act once per pass until Reset clears it.
    /// </summary>
    protected bool Pr_CorsshairPassedNet
    {
        get;
        set;
    }
    /// <summary>
    /// Set when a trick was possible but too late; the next touch then passes to a random spot.
    /// </summary>
    protected bool Pr_UseRandomPos
    {
        get;
        set;
    }
    /// <summary>
    /// Point where the drag changed direction, read from the movement detector; its position
    /// becomes the swipe target.
    /// </summary>
    protected CrosshairMovementData Pr_MovementData
    {
        get;
        set;
    }

    #endregion

    #region TeamPlayBase override

    /// <summary>
    /// Trajectory updates of the ASKED_FOR_UPDATE kind are ignored, so an existing crosshair is not
    /// rebuilt. Otherwise the team's crosshairs are replaced by a new setter crosshair for the
    /// receiver and the handle deadline is set. The receiver moves to the ball while the other
    /// players go to attacking positions.
    /// </summary>
    protected override void OnEventBallTrajectoryChangedPlayerSelected(TeamGamePlayController vrpController, TeamGamePlayTrajectoryChangedInfo vrpInfo, PlayerScript vrpPlayerToReceiveBall, float vrpTimeToTarget,
                                                                       Vector3 vrpPositionReceiveBall)
    {
        if (vrpInfo.Pr_TrajectoryUpdateReason == En_BallTrajectoryInvokeReason.ASKED_FOR_UPDATE)
        {
            return;
        }
        base.OnEventBallTrajectoryChangedPlayerSelected(vrpController, vrpInfo, vrpPlayerToReceiveBall, vrpTimeToTarget, vrpPositionReceiveBall);
        vrpController.Pr_CorsshairsManager.DestroyAllCrosshairs(Pr_IsTeamUp);
        // The receive position is stored here because the net-crossing handler and the trick
        // checks read it later.
        Pr_PositionReceiveBall = vrpPositionReceiveBall;
        Pr_CrosshairController = CrosshairController.CreateCrosshairSetter(false);
        Pr_Crosshair = vrpController.Pr_CorsshairsManager.AddController(vrpPlayerToReceiveBall, Pr_CrosshairController, false);
        // Subscribed so Pr_Crosshair is cleared if the drag renderer is destroyed elsewhere.
        Pr_Crosshair.Ev_Destroyed += OnCrosshairDragControllerDestroyed;

        Pr_ForceInitData = vrpController.Strike.CreateForceInitData(false);
        SetCurrentTimeToHandleBall(vrpTimeToTarget);

        CrosshairAccuracyInitData vcAccuracyInit = new CrosshairAccuracyInitData(PassValues.GetStartingScale(), PassValues.GetEndingScale(), PassValues.GetTimeFromMaxToMin(), true, vrpPlayerToReceiveBall.Pr_Strength.Pr_IsMotivated);

        Pr_CurrentPlayerToRecieveBall = vrpPlayerToReceiveBall;

        InitCrosshairForSwipeAttack(vrpInfo);
        Pr_CrosshairController.Start(vcAccuracyInit, null, true, null);
        // The receiver's id becomes the action player used by the base class trick and second-ball
        // helpers.
        Pr_PlayerIdForAction = vrpPlayerToReceiveBall.Pr_PlayerInfo.Pr_PlayerId;
        MovePlayerToPosition(vrpPositionReceiveBall, vrpPlayerToReceiveBall);
        vrpPlayerToReceiveBall.Pr_ActionPassDown.PrepareForPassTopOnPosition(vrpPositionReceiveBall, vrpTimeToTarget);
        MovePlayersToAttackingPositions(vrpController, vrpPlayerToReceiveBall);

        if (vrpPlayerToReceiveBall.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_PlayerPositionName.SETTER)
        {
            InvokeEvent(En_EventsNames.SetterSelected, vrpPlayerToReceiveBall, null);
        }
    }

    /// <summary>
    /// Sets the movement detector to reversed mode and turns off its real-time direction analysis;
    /// the detector is queried once at the net crossing instead. Also listens for position changes
    /// and tints the trail from red to green by the incoming pass strength, e.g. strength 0.5 gives
    /// a midway colour.
    /// </summary>
    private void InitCrosshairForSwipeAttack(TeamGamePlayTrajectoryChangedInfo vrpInfo)
    {
        if (Pr_CrosshairController == null)
        {
            return;
        }
        if (Pr_CrosshairController.Pr_MovementDetector != null)
        {
            Pr_CrosshairController.Pr_MovementDetector.Pr_DontAnalizeDirectionChangeInRealTime = true;
            Pr_CrosshairController.Pr_MovementDetector.Pr_Reverse = true;
        }
        Pr_CrosshairController.Ev_PositionChanged += OnCrosshairPositionChanged;

        if (Pr_Crosshair != null)
        {
            Color vcColor = Color.red;
            if ((vrpInfo != null) && (vrpInfo.Pr_TouchBallInfo != null))
            {
                vcColor = Color.Lerp(Color.red, Color.green, vrpInfo.Pr_TouchBallInfo.Pr_PercentPassStrenght);
            }
            Pr_Crosshair.SetTrailRendererColor(vcColor);
        }
    }
    /// <summary>
    /// Event called when crosshair changes position.
    /// </summary>
    private void OnCrosshairPositionChanged(CrosshairController vrpController, Vector3? vrpOldPos, Vector3 vrpNewPos)
    {
        if (vrpOldPos.HasValue == false)
        {
            return;
        }
        if (Pr_Crosshair == null)
        {
            return;
        }
        float vcSignZOld = vrpOldPos.Value.z;
        float vcSignZNew = vrpNewPos.z;
        // The net lies at z = 0, so a product of old and new z that is zero or negative means the
        // crosshair reached or crossed it. A new z of exactly 0 is not counted. E.g. old z 0.4 and
        // new z -0.2 give -0.08, which is a crossing.
        float vcMult = vcSignZOld * vcSignZNew;

        if ((vcMult <= 0) && (Mathf.Approximately(vcSignZNew, 0.0f) == false))
        {
            // Unsubscribing first makes the crossing handler fire once per crosshair.
            vrpController.Ev_PositionChanged -= OnCrosshairPositionChanged;
            OnCrosshairPassedNet(vrpNewPos);
        }
    }
    /// <summary>
    /// Stops the detector and reads the point where the drag turned. If that point and the
    /// resulting pass target are on the team's side and the drag really bent, a swipe pass is set
    /// up. Otherwise the code falls through to the trick handling.
    /// </summary>
    protected virtual void OnCrosshairPassedNet(Vector3 vrpOnTheSecondSideOfNet)
    {
        if (Pr_CrosshairController == null)
        {
            return;
        }
        if (HasSetPlayerForAction() == false)
        {
            return;
        }
        if (Pr_CorsshairPassedNet)
        {
            return;
        }
        Pr_CorsshairPassedNet = true;
        TeamGamePlayController vcController = GetController();
        if (vcController == null)
        {
            return;
        }
        if ((Pr_CrosshairController != null) && (Pr_CrosshairController.Pr_MovementDetector != null))
        {
            Pr_CrosshairController.Pr_MovementDetector.Stop();
            Pr_MovementData = Pr_CrosshairController.Pr_MovementDetector.CheckForDirectionChange();
        }
        if (Pr_MovementData != null && IsBallOnCorrectSideForTeam(Pr_MovementData.Pr_Position))
        {
            CrosshairDataInfo vcData = Pr_CrosshairController.GetCurrentDataInfo();
            if (vcData == null)
            {
                return;
            }
            bool useReceiverPosition = false;

            Vector3 dragStart = Pr_Crosshair.Pr_Drag.Pr_DragStartPosition;
            float      distAll = Mathf.Abs(Vector3.Distance(vrpOnTheSecondSideOfNet, dragStart)); //distance we crossed net
            float distToReceive = Mathf.Abs( Vector3.Distance(dragStart, Pr_MovementData.Pr_Position) ) + Mathf.Abs(Vector3.Distance(Pr_MovementData.Pr_Position, vrpOnTheSecondSideOfNet)); //distance to receiving point
            float     distToPass = Mathf.Abs(distToReceive - distAll); // distance we "made up"
            // E.g. start to far point 3.0, and via the turn point 1.8 + 1.25 = 3.05, gives 0.05,
            // which is under 0.1, so the receiver is aimed at.
            if (distToPass < 0.1f)
                useReceiverPosition = true; // we did not change direction enough. we aiming at the same spot, so aiming at receiver

            TeamGamePlayPassInfo vcaPassInfo = new TeamGamePlayPassInfo();
            vcaPassInfo.Pr_PassPosition = GetPassPosition(Pr_MovementData.Pr_Position, 1.0f);
            // When no striker is found, nothing is stored and the method still returns here
            // without trying a trick.
            if (IsBallOnCorrectSideForTeam(vcaPassInfo.Pr_PassPosition) && !useReceiverPosition)
            {
                float vcfComingTime = GetCurrentTimeToHandleBall();
                PlayerScript vcaPlayerToStrike = FindPlayerForStrikeFromPosition(vcController, Pr_MovementData.Pr_Position, vcfComingTime);

                if (vcaPlayerToStrike != null)
                {
                    // The static marker shows full accuracy at the best scale, and that full
                    // accuracy also becomes the pass radius percent.
                    CrosshairAccuracyInfo vcPositionInfo = new CrosshairAccuracyInfo(vcData.Pr_AccuracyInfo);
                    vcPositionInfo.Pr_ValueAccuracy = 1.0f;
                    vcPositionInfo.Pr_ValueScale = PassValues.GetBestScale();

                    vcaPassInfo.Pr_PassTime = CalculateSwipePassTime(Pr_PositionReceiveBall, vcaPassInfo.Pr_PassPosition, vcaPlayerToStrike, vcData);
                    vcaPassInfo.Pr_PercentRadius = vcPositionInfo.Pr_ValueAccuracy;
                    vcaPassInfo.Pr_ShouldNotNextPlayerGoToBall = false;
                    // Time from now until the ball reaches the striker: the time left to the
                    // receiver plus the pass flight.
                    float vcOverallTimeToPass = vcfComingTime + vcaPassInfo.Pr_PassTime;

                    // A swipe needs the receiver to be a setter near the net; otherwise only an
                    // intention is recorded and the pass uses the slower accuracy-based time.
                    Pr_UsingSwipePass = IsSwipePossible(Pr_CurrentPlayerToRecieveBall);
                    Pr_PassInfo = vcaPassInfo;
                    CreateStaticDragAtPosition(vcController, Pr_MovementData.Pr_Position, vcPositionInfo);
                    if (Pr_UsingSwipePass)
                    {
                        // The striker and the receiver are excluded so the decoy is a different
                        // attacker.
                        Tuple<Vector3?, float> vcTuplePlayerStrike = FindPlayerAndStrikeImitating(vcController, new List<PlayerScript>() { vcaPlayerToStrike, GetPlayerWithId(Pr_PlayerIdForAction, vcController) }, Pr_MovementData.Pr_Position, vcOverallTimeToPass);
                        Vector3? vcImitatedStrikePosition = vcTuplePlayerStrike.Item1;
                        float vcTimeToImitatedTarget = vcTuplePlayerStrike.Item2;
                        InvokeSwipeEvent();
                        SetSwipePlayerToAttack(vcController, vcaPassInfo.Pr_PassPosition, vcOverallTimeToPass, PlayerTouchedBallInfo.CalculatePercentOfPassStrenght(vcaPassInfo.Pr_PassTime, PassValues)
                                                                                                           , vcaPlayerToStrike, vcImitatedStrikePosition, Pr_Crosshair, vcTimeToImitatedTarget);
                    }
                    else
                    {
                        Pr_PassInfo.Pr_PassTime = GetPassTime(vcaPassInfo.Pr_PercentRadius); // if we do not use swipe pass then we get slower time
                        InvokeSwipeIntentionEvent();
                    }
                }
                return;
            }
        }
        // Reached when there is no turn point, the turn point lies on the wrong side, the pass
        // target is on the wrong side, or the drag was straight.
        bool vcbTrickPossible = IsTrickPossible(vcController, false, Pr_CurrentPlayerToRecieveBall);
        bool vcbTrickTimePossible = IsTrickTimePossible(vcController, Pr_CurrentPlayerToRecieveBall);
        if (vcbTrickPossible)
        {
            if (vcbTrickTimePossible)
            {
                // In time: switch to the up-strike, then restart the crosshair in trick mode using
                // the force values and 75% of the force cycle time. The start point uses the
                // receiver's x, height 0.5 and the crosshair's last z.
                StrikeFromSecondBallIfCan(vcController, false);
                CrosshairDataInfo vcData = Pr_CrosshairController.GetCurrentDataInfo();
                if (vcData == null)
                {
                    return;
                }
                Pr_CrosshairController.Start(null, null, false, new CrosshairTrickInitData(Pr_ForceInitData.Pr_BestValue, Pr_ForceInitData.Pr_WorstValue, Pr_ForceInitData.Pr_TimeFromMaxToMin * 0.75f,
                    vcData.Pr_AccuracyInfo, Pr_CurrentPlayerToRecieveBall.Pr_Strength.Pr_IsMotivated,new Vector3(Pr_CurrentPlayerToRecieveBall.Pr_PlayerInfo.Pr_CurrentPosition.x, 0.5f, vcData.Pr_CrosshairLastPosition.z))
                    );
            }
            else
            {
                // Too late: the next touch sends the ball to a random spot, and listeners are told
                // the trick came too late.
                Pr_UseRandomPos = true;
                Pr_EventsManager.InvokeEvent(En_EventsNames.PlayerMadeTrickStrikeTooLate, null, this);
            }
        }
    }
    /// <summary>
    /// Takes one direction-change report and unsubscribes itself.
    /// </summary>
    private void OnMovementDetectionDetectedChange(CrosshairMovementDetection vrpScript, CrosshairMovementData vrpPosition)
    {
        vrpScript.Ev_DirectionChange -= OnMovementDetectionDetectedChange;
        Pr_MovementData = vrpPosition;
    }
    /// <summary>
    /// Clears Pr_Crosshair only when the destroyed renderer is the current one, so a notification
    /// from an older crosshair leaves a newer one in place.
    /// </summary>
    private void OnCrosshairDragControllerDestroyed(CrosshairRendererBase vrpScript)
    {
        vrpScript.Ev_Destroyed -= OnCrosshairDragControllerDestroyed;
        if (Pr_Crosshair == vrpScript)
        {
            Pr_Crosshair = null;
        }
    }
    /// <summary>
    /// Checks in order: a prepared swipe pass uses the stored pass info, and a late trick passes to
    /// a random point. Otherwise the method waits until the drag has ended, then passes to the
    /// crosshair target or performs the up-strike trick when force data exists. Each path that
    /// returns true records the passer position and resets.
    /// </summary>
    public override bool OnPlayerCollidedWithBall(TeamGamePlayController vrpController, TeamGamePlayPlayerCollisionInfo vrpCollisionInfo)
    {
        if (Pr_UsingSwipePass)
        {
            bool vcbPassOk = base.OnPlayerCollidedWithBall(vrpController, vrpCollisionInfo);
            if (vcbPassOk)
            {
                OnPassMade(vrpController, vrpCollisionInfo.Pr_Player);
                // Nulled before Reset, so Reset does not destroy this crosshair.
                Pr_Crosshair = null;
                Reset();
            }

            return vcbPassOk;
        }
        if (Pr_UseRandomPos)
        {
            Debug.Log("Use RANDOM POS! ");
            float vcfPercent = UnityEngine.Random.Range(0.0f, 1.0f);
            // Random target with x in [-5, 5] and z in [-4.5, 0] at radius 2; the same random
            // percent sets both accuracy and pass time.
            Vector3 vcFinalPosition = GetPassPosition(new Vector3(UnityEngine.Random.Range(-5.0f, 5.0f), 0.0f, -UnityEngine.Random.Range(0.0f, 4.5f)), 2.0f);
            vrpCollisionInfo.Pr_Player.Pr_ActionPassDown.PassToPosition(vrpController.Pr_Ball, vcFinalPosition, GetPassTime(vcfPercent), false, vcfPercent, PassValues, false);
            OnPassMade(vrpController, vrpCollisionInfo.Pr_Player);
            Pr_Crosshair = null;
            Reset();
            return true;
        }
        if (Pr_CrosshairController == null)
        {
            return false;
        }
        // Returns false while the user is still dragging, so the touch waits for the drag to end.
        if ((Pr_Crosshair != null) && (Pr_Crosshair.Pr_DragState != En_DragState.Ended))
        {
            return false;
        }
        CrosshairDataInfo vcData = Pr_CrosshairController.GetCurrentDataInfo();
        if (vcData == null)
        {
            return false;
        }
        Pr_CrosshairController.Stop();
        // With a swipe intention, the stored pass target and time are reused; otherwise they come
        // from the crosshair's last position, radius and accuracy.
        Vector3 vcFinalPosition2 = !Pr_SwipeIntended ? GetPassPosition(vcData.Pr_CrosshairLastPosition, vcData.Pr_AccuracyInfo.Pr_ValueRadius) : Pr_PassInfo.Pr_PassPosition;
        float vcFinalTime = !Pr_SwipeIntended ? GetPassTime(vcData.Pr_AccuracyInfo.Pr_ValueAccuracy) : Pr_PassInfo.Pr_PassTime;

        // Up-strike trick: the force value becomes the time, and the target drops to ground
        // height.
        if ((Pr_UseUpStrike == true) && (vcData.Pr_ForceInfo != null))
        {
            vcFinalTime = vcData.Pr_ForceInfo.Pr_Value;
            vcFinalPosition2.y = 0.0f;
            vrpCollisionInfo.Pr_Player.Pr_ActionStrikeUp.TrickToPosition(vrpController.Pr_Ball, vcFinalPosition2, vcFinalTime, false, vcData.Pr_AccuracyInfo.Pr_ValueAccuracy, PassValues, false, false);
        }
        else
        {
            vrpCollisionInfo.Pr_Player.Pr_ActionPassDown.PassToPosition(vrpController.Pr_Ball, vcFinalPosition2, vcFinalTime, false, vcData.Pr_AccuracyInfo.Pr_ValueAccuracy, PassValues, false);
        }
        OnPassMade(vrpController, vrpCollisionInfo.Pr_Player);
        Reset();

        return true;
    }

    /// <summary>
    /// Extends the base reset by destroying the live crosshair and clearing the net-crossing flag,
    /// turn data, random-pass flag and force data.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        if (Pr_Crosshair != null)
        {
            Pr_Crosshair.DestroyNow();
        }
        Pr_CorsshairPassedNet = false;
        Pr_MovementData = null;
        Pr_UseRandomPos = false;
        Pr_ForceInitData = null;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Places a fixed marker at the swipe target with equal start and end scale. It takes the
    /// current drag crosshair's colour, or green when there is none.
    /// </summary>
    private void CreateStaticDragAtPosition(TeamGamePlayController vrpController, Vector3 vrpPosition, CrosshairAccuracyInfo vrpInfo)
    {
        CrosshairController vcNewController = CrosshairController.CreateStaticController();
        CrosshairAccuracyInitData vcAccuracyInit = new CrosshairAccuracyInitData(vrpInfo.Pr_ValueScale, vrpInfo.Pr_ValueScale, 0.3f, false, false);
        Color vcColor = Color.green;

        if (Pr_Crosshair != null)
        {
            vcColor = Pr_Crosshair.Pr_CurrentColor;
        }
        vrpController.Pr_CorsshairsManager.AddStaticPositionController(vcNewController, vcColor, vcColor, vrpPosition, 1.0f, Pr_IsTeamUp);
        vcNewController.Start(vcAccuracyInit, null, false, null);
    }

    #endregion
}

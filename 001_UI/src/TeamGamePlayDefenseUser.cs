/*
 * User-driven defend stage. When the base selection picks a receiver, it replaces this side's
 * crosshairs with a defend crosshair for that player, starts the accuracy sweep, prepares the
 * pass-down and moves players into place. When the ball touches the player, the crosshair's drag
 * state and data decide between a random automatic receive and a pass placed by the crosshair.
 * Every handled touch moves the player to attack, resets the stage and returns true so the team
 * controller moves on.
 */
using UnityEngine;

public class TeamGamePlayDefenseUser : TeamGamePlayDefense
{
    protected CrosshairDragController Pr_Crosshair { get; set; }

    protected override void OnEventBallTrajectoryChangedPlayerSelected(TeamGamePlayController vrpController, TeamGamePlayTrajectoryChangedInfo vrpInfo, PlayerScript vrpPlayerToReceiveBall, float vrpTimeToTarget, UnityEngine.Vector3 vrpPositionReceiveBall)
    {
        // Refresh requests keep the current crosshair instead of rebuilding it.
        if(vrpInfo.Pr_TrajectoryUpdateReason == En_BallTrajectoryInvokeReason.ASKED_FOR_UPDATE)
        {
            return;
        }

        // This side's old crosshairs are cleared first, so only the new defend crosshair remains.
        vrpController.Pr_CorsshairsManager.DestroyAllCrosshairs(Pr_IsTeamUp);

        Pr_CrosshairController = CrosshairController.CreateCrosshairDefend(false);
        Pr_Crosshair = vrpController.Pr_CorsshairsManager.AddController(vrpPlayerToReceiveBall, Pr_CrosshairController, false);
        // Lets the stage drop its reference when the crosshair is destroyed elsewhere.
        Pr_Crosshair.Ev_Destroyed += OnCrosshairDragControllerDestroyed;

        // Sweep scale and timing come from PassValues; the player's motivation flag is passed in
        // too.
        Pr_CrosshairController.Start(new CrosshairAccuracyInitData(PassValues.GetStartingScale(), PassValues.GetEndingScale(), PassValues.GetTimeFromMaxToMin(), true, vrpPlayerToReceiveBall.Pr_Strength.Pr_IsMotivated), null, true, null);

        vrpPlayerToReceiveBall.Pr_ActionPassDown.PrepareForPassDownOnPosition(vrpPositionReceiveBall, vrpTimeToTarget);

        // Records the chosen receiver's id for the action that follows.
        Pr_PlayerIdForAction = vrpPlayerToReceiveBall.Pr_PlayerInfo.Pr_PlayerId;

        MovePlayerToPosition(vrpPositionReceiveBall, vrpPlayerToReceiveBall);
        MovePlayersToAttackingPositions(vrpController, vrpPlayerToReceiveBall);
    }

    private void OnCrosshairDragControllerDestroyed(CrosshairRendererBase vrpScript)
    {
        // Unsubscribes in every case, but clears the reference only if it still points at this
        // crosshair, so an older crosshair's destruction cannot drop a newer one.
        vrpScript.Ev_Destroyed -= OnCrosshairDragControllerDestroyed;

        if(Pr_Crosshair == vrpScript)
        {
            Pr_Crosshair = null;
        }
    }

    /// <summary>
    /// Returns false, so the stage does not advance, when no crosshair has been set up or dragging
    /// never began. Every path that plays the ball returns true.
    /// </summary>
    public override bool OnPlayerCollidedWithBall(TeamGamePlayController vrpController, TeamGamePlayPlayerCollisionInfo vrpCollisionInfo)
    {
        if (Pr_CrosshairController == null) //Defend 1 move
        {
            return false;
        }

        if(Pr_Crosshair != null)
        {
            if(Pr_Crosshair.Pr_DragEverStarted == false) //Defend 2. dragging can only be hitted
            {
                return false;
            }

            // A drag still in progress, or one not used as movement, ends in a random receive.
            if(Pr_Crosshair.Pr_DragState != En_DragState.Ended || Pr_Crosshair.Pr_IsDragAsMovement == false)
            {
                RandomAutomaticReceive(vrpController, vrpCollisionInfo);
                OnPassMade(vrpController, vrpCollisionInfo.Pr_Player);
                Reset();
                return true;
            }
        }

        Pr_CrosshairController.Stop(); //Defend 2. player it was hitted or released
        var lvCrosshairData = Pr_CrosshairController.GetCurrentDataInfo(); //Defend 3. if data preset we can use info or cancel it

        // Without crosshair data the receive falls back to a random one.
        if (lvCrosshairData == null)
        {
            RandomAutomaticReceive(vrpController, vrpCollisionInfo);
            OnPassMade(vrpController, vrpCollisionInfo.Pr_Player);
            Reset();
            return true;
        }

        // Target comes from the crosshair's last position and radius; flight time comes from its
        // accuracy value.
        Vector3 lvTargetPosition = GetPassPosition(lvCrosshairData.Pr_CrosshairLastPosition, lvCrosshairData.Pr_AccuracyInfo.Pr_ValueRadius);
        float lvTimeToDestination = GetPassTime(lvCrosshairData.Pr_AccuracyInfo.Pr_ValueAccuracy); //Defend 4. get time based on power passed

        vrpCollisionInfo.Pr_Player.Pr_ActionPassDown.PassToPosition(vrpController.Pr_Ball, lvTargetPosition, lvTimeToDestination, false, lvCrosshairData.Pr_AccuracyInfo.Pr_ValueAccuracy, this.PassValues, false);

        OnPassMade(vrpController, vrpCollisionInfo.Pr_Player);
        Reset();

        return true; //Defend end
    }

    protected void RandomAutomaticReceive(TeamGamePlayController vrpController, TeamGamePlayPlayerCollisionInfo vrpCollisionInfo)
    {
        // Random receive: a random field position, the worst time from PassValues and accuracy 0.
        vrpCollisionInfo.Pr_Player.Pr_ActionPassDown.PassToPosition(vrpController.Pr_Ball, RandomPositionInField(), PassValues.GetWorstTimeValue(), false, 0, this.PassValues, false);
    }

    public override void Reset()
    {
        // The base reset clears the crosshair controller; then the live drag crosshair, if any, is
        // destroyed.
        base.Reset();

        if(Pr_Crosshair != null)
        {
            Pr_Crosshair.DestroyNow();
        }
    }
}

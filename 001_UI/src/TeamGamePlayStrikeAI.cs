/*
 * Drives the computer side's strike: it picks where and how fast to send the ball, runs an attack
 * crosshair to get an accuracy, and fires the strike when the player reaches the ball. Pass
 * parameters are decided when the crosshairs are handed over, and again when the ball's trajectory
 * selects a receiver. At contact, the collision handler stops the crosshair, reads its data,
 * refreshes the target, applies any debug override and calls the player's strike. Static helpers
 * pick targets among the opponent's least-covered zones and draw a pass time weighted by
 * difficulty.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Class represents strike performed by AI in the game.
/// </summary>
public class TeamGamePlayStrikeAI : TeamGamePlayStrike
{
    /// <summary>
    /// When set to a value other than NONE, this forces fixed target areas in UpdatePassPosition,
    /// or fixed times and exact targets in OnPlayerCollidedWithBall.
    /// </summary>
    public En_AIDebugStrike DebugAction;

    public TeamGamePlayStrikeAI() 
    {
    }

    /// <summary>
    /// Each DecidePassParams call replaces this object. UpdatePassPosition then overwrites its
    /// target position in place before the strike.
    /// </summary>
    private AIPassInfo Pr_AIPassInfo {
        get; set;
    }

	/// <summary>
	/// Event when crosshairs for animation end and crosshairs can create result pass.
	/// </summary>
	/// <param name="vrpController"></param>
    /// <param name="vrpInvokingController">Class that invoked this provider.</param>
	/// <param name="vrpCrosshairController">Set active controller.</param>
	/// <param name="vrpCrosshairDrag">Controller with drag. Not available in AI game.</param>
	public override void OnCrosshairsControllersPassed(TeamGamePlayController vrpController, TeamGamePlayBase vrpInvokingController, CrosshairController vrpCrosshairController, CrosshairDragController vrpCrosshairDrag)
	{
	    // Stored so that OnPlayerCollidedWithBall can read the crosshair's result. No touch info
	    // is passed here, so no extra time is added.
	    this.Pr_CrosshairController = vrpCrosshairController;
	    this.Pr_AIPassInfo = DecidePassParams(vrpController, null);
	}

    protected override void OnEventBallTrajectoryChangedPlayerSelected(TeamGamePlayController vrpController, TeamGamePlayTrajectoryChangedInfo vrpInfo, PlayerScript vrpPlayerToReceiveBall, float vrpTimeToTarget, Vector3 vrpPositionReceiveBall)
    {
        // Trajectory updates made on request are ignored, so they neither redecide the pass nor
        // restart the crosshair.
        if (vrpInfo.Pr_TrajectoryUpdateReason == En_BallTrajectoryInvokeReason.ASKED_FOR_UPDATE)
        {
            return;
        }

        base.OnEventBallTrajectoryChangedPlayerSelected(vrpController, vrpInfo, vrpPlayerToReceiveBall, vrpTimeToTarget, vrpPositionReceiveBall);

        // Decided again after the base handler runs, this time with touch info, so the pass time
        // includes the distance-based extra time.
        this.Pr_AIPassInfo = DecidePassParams(vrpController, vrpInfo.Pr_TouchBallInfo);

        // Swipe attacks return here, keeping whatever crosshair was stored before. Otherwise, a
        // fresh attack crosshair replaces it.
        if (Pr_IsSwipeAttack)
        {
            return;
        }

        Pr_CrosshairController        = CrosshairController.CreateCrosshairAttack(true);
        var accInitData = new CrosshairAccuracyInitData(
                        TeamGamePlayStrike.PassValues.GetStartingScale(),
                        TeamGamePlayStrike.PassValues.GetEndingScale(),
                        TeamGamePlayStrike.PassValues.GetTimeFromMaxToMin(),
                        true, vrpPlayerToReceiveBall.Pr_Strength.Pr_IsMotivated);

        var forceInitData = this.CreateForceInitData(false);

        // Up passes start the crosshair with no force data.
        if (this.Pr_UseUpPass == true)
        {
            forceInitData = null;
        }

        Pr_CrosshairController.Start( accInitData, forceInitData, true); 
    }

    /// <summary>
    /// Method invoked when player collided with ball.
    /// Stop crosshairs, 
    /// Get pass info and create strike.
    /// </summary>
    /// <param name="vrpController">Game controller</param>
    /// <param name="vrpCollisionInfo">Collision info.</param>
    /// <returns>Flag info if should be resetted.</returns>
    public override bool OnPlayerCollidedWithBall(TeamGamePlayController vrpController, TeamGamePlayPlayerCollisionInfo vrpCollisionInfo)
    {
        // Returns true at once, without stopping the crosshair or striking.
        if (this.Pr_AIPassInfo.Pr_ShouldNotReceivePass == true)
        {
            return true;
        }

        if (Pr_CrosshairController == null)
        {
            return false;
        }

        //Stop crosshairs from working.
        Pr_CrosshairController.Stop();

        var info = Pr_CrosshairController.GetCurrentDataInfo();
        if (info == null)
        {
            return false;
        }
                        
        // The target is refreshed at contact time, so it reflects the opponent's positions when
        // the ball is hit rather than when the trajectory was chosen.
        UpdatePassPosition(vrpController, vrpCollisionInfo.Pr_Player);
        
        // The crosshair's radius and accuracy both come from the same snapshot taken after Stop.
        var pass = GetPassPosition(Pr_AIPassInfo.Pr_PositionPass, info.Pr_AccuracyInfo.Pr_ValueRadius);
        float accuracy = info.Pr_AccuracyInfo.Pr_ValueAccuracy;

        if (this.Pr_UseUpPass == true)
        {
            // Up passes take their time from the controller's pass timing for this accuracy, not
            // from the decided pass time.
            OnPlayerCollidedWithBallForUpPass(vrpController, vrpCollisionInfo, pass, vrpController.Pass.GetPassTime(accuracy), accuracy);
            return true;
        }

        float time = Pr_AIPassInfo.Pr_TimePass;

        // WEAK_STRIKE uses the longest time and POWERFULL_STRIKE the shortest. The precision cases
        // aim exactly at the chosen target and discard the radius-adjusted point.
        // PRECISION_POWERFULL_STRIKE also uses the shortest time.
        switch (this.DebugAction)
        {
            case En_AIDebugStrike.WEAK_STRIKE:
                time = TeamGamePlayStrike.PassValues.GetLongestTimeValue();
                break;

            case En_AIDebugStrike.POWERFULL_STRIKE:
                time = TeamGamePlayStrike.PassValues.GetShortestTimeValue();
                break;

            case En_AIDebugStrike.PRECISION_STRIKE:
            case En_AIDebugStrike.PRECISION_LINE_STRIKE:
                pass = Pr_AIPassInfo.Pr_PositionPass;
                break;

            case En_AIDebugStrike.PRECISION_POWERFULL_STRIKE:
                pass = Pr_AIPassInfo.Pr_PositionPass;
                time = TeamGamePlayStrike.PassValues.GetShortestTimeValue();
                break;
        }

        bool success = vrpCollisionInfo.Pr_Player.Pr_ActionStrikeNew.StrikeToPosition(
                    vrpController.Pr_Ball,    
                    pass,  
                    accuracy,
                    time, false, TeamGamePlayStrike.PassValues);

        // Only a successful strike resets this strike's state. On failure the method returns false
        // and keeps the state.
        if (success == true)
        {
            this.Reset();
            return true;
        }

        return false;
    }

    private void UpdatePassPosition(TeamGamePlayController vrpController, PlayerScript vrpPlayer)
    {
        float x;
        // OUTSIDE_ANTENA, OUTSIDE_ARENA, LINE and PRECISION_LINE_STRIKE set a target in a fixed
        // area and return. NONE and every other value reach FindEndingPosition below.
        switch (this.DebugAction)
        {
            case En_AIDebugStrike.NONE:
                break;
            case En_AIDebugStrike.OUTSIDE_ANTENA:
                Vector3 antenaPos               = vrpPlayer.transform.position;
                // The target x goes to the side opposite the player's x; for example, a player at
                // x −2 gets a target at x 5, with z drawn from −9 to −3.5.
                x                               = (antenaPos.x < 0) ? 5f : -5f;
                Pr_AIPassInfo.Pr_PositionPass   = new Vector3(x, 0f, Random.Range(-9f, -3.5f));
                return;

            case En_AIDebugStrike.OUTSIDE_ARENA:
                x                               = (vrpPlayer.transform.position.x < 0) ? 4.5f : -4.5f;
                // Same side rule, with x at ±4.5 and z between −10 and −9.2.
                Pr_AIPassInfo.Pr_PositionPass   = new Vector3(x, 0f, Random.Range(-10f, -9.2f));
                return;

            case En_AIDebugStrike.LINE:
            case En_AIDebugStrike.PRECISION_LINE_STRIKE:
                Vector3 playerPos               = vrpPlayer.transform.position;
                x                               = (playerPos.x < 0) ? 4.5f : -4.5f;  
                Pr_AIPassInfo.Pr_PositionPass   = new Vector3(x, 0f, Random.Range(-9f, -3.5f));
                return;
        }

        Pr_AIPassInfo.Pr_PositionPass           = FindEndingPosition(vrpController);
    }

    public static Vector3 FindEndingPosition(TeamGamePlayController vrpController)
    {
        var teamOpponent            = vrpController.Pr_OpponentTeam;
        int lastFreeZoneIndex;
        float distance              = 3.25f;
        // Candidates are the opponent's zones with |z| above 3.25, sorted by ascending coverage.
        // lastFreeZoneIndex is the index of the last zero-coverage zone, or −1 if there is none.
        var zonesSorted             = teamOpponent.Zone.FindFreeZonesAtDistance(distance, out lastFreeZoneIndex);

        if (lastFreeZoneIndex >= 0)
        {
            //we have some free zones, prefere them when selecting position.
            switch (lastFreeZoneIndex)
            {
                case 0:
                    return zonesSorted[lastFreeZoneIndex].Pr_Position;
                default:
                    // With several free zones, the integer Random.Range draw stays below
                    // lastFreeZoneIndex, so only uncovered zones at the front of the list are
                    // picked.
                    return zonesSorted[Random.Range(0, lastFreeZoneIndex)].Pr_Position;
            }
        }

        // When no zone is free, the pick comes from the sorted list regardless of coverage.
        return zonesSorted[Random.Range(0, zonesSorted.Count - 1)].Pr_Position;
    }
    
    public static Vector3 FindEndingPositionNearNet(TeamGamePlayController vrpController)
    {
        var teamOpponent                = vrpController.Pr_OpponentTeam;
        int lastFreeZoneIndex;
        float distance                  = 3.25f;
        float distanceFromNet           = 0.25f;
        // Same selection as FindEndingPosition, but limited to zones with |z| between 0.25 and
        // 3.25.
        var zonesSorted                 = teamOpponent.Zone.FindFreeZonesAtMaxDistance(distance, distanceFromNet, out lastFreeZoneIndex);

        if (lastFreeZoneIndex >= 0)
        {
            //we have some free zones, prefere them when selecting position.
            switch (lastFreeZoneIndex)
            {
                case 0:
                    return zonesSorted[lastFreeZoneIndex].Pr_Position;
                default:
                    return zonesSorted[Random.Range(0, lastFreeZoneIndex)].Pr_Position;
            }
        }

        return zonesSorted[Random.Range(0, zonesSorted.Count - 1)].Pr_Position;
    }

    protected AIPassInfo DecidePassParams(TeamGamePlayController vrpController, PlayerTouchedBallInfo vrpInfo)
    {
        var info                                = new AIPassInfo();    
        info.Pr_BestSize                        = TeamGamePlayStrike.PassValues.GetBestScale();
        // The epsilon is drawn fresh for each decision, between 0.02 and 0.05.
        info.Pr_BestSizeEpsilon                 = Random.Range(0.02f, 0.05f);
        info.Pr_PassShouldNotBeReceiver         = false;
        info.Pr_PositionPass                    = FindEndingPosition(vrpController);
        info.Pr_ShouldNotReceivePass            = false;     
        info.Pr_TimeIsControlledByScale         = false;        
        // The target is picked fresh from the opponent's zones. The base time is a random draw
        // weighted by the match difficulty.
        info.Pr_TimePass                        = GetPassTimeStrike(vrpController.Pr_RulesInfo.Pr_MatchDifficulty);

        if (vrpInfo != null)
        {
            // d is the touching player's distance from z 0.
            float d                         = Mathf.Abs(vrpInfo.Pr_PlayerTouched.transform.position.z);

            float t1                        = (d) / 18.0f;
            float t2                        = (d / 3.0f) - 1f + 0.01f;
            float t3                        = Mathf.Min(t1, t2);
            float t4                        = Mathf.Max(t1, t2);

            // Example with d = 6: t1 = 0.333 and t2 = 6/3 − 0.99 = 1.01, so the extra time is
            // random between 0.333 and 1.01. With d = 1.5, t2 = −0.49 falls below t1, and any
            // negative draw is clamped to 0.
            float extraTime                 = Mathf.Max(0f, Random.Range(t3, t4));
            
            info.Pr_TimePass                += extraTime;
        } 

        return info;
    }

    public static float GetPassTimeStrike(En_DifficultyLevel vrpDiffLevel)
    {
        // Random.value lies in [0, 1], so rand runs from 0 to 100, and the clamp keeps it in that
        // range.
        int rand                        = (int)(Random.value * 100.0f);
        rand                            = Mathf.Clamp(rand, 0, 100);

        // 2.0 stays the result for any difficulty not listed below.
        float time                      = 2.0f;
        switch (vrpDiffLevel)
        {
            // EASY: rand 10 gives 0.40, 50 gives 0.735, 80 gives 0.99, 90 gives 1.5 and 100 gives
            // 2.0. About 80% of draws fall under one second.
            case En_DifficultyLevel.EASY:
                if (rand <= 10)
                {
                    time                = 0.020f * rand + 0.2000f;
                }

                else if (rand <= 80)
                {
                    time                = 0.0085f * rand + 0.3100f;
                }

                else if (rand <= 100)
                {
                    time                = 0.050f * rand - 3.0000f;
                }
                break;

            // NORMAL: rand 65 gives 0.395, 66 gives 0.42, 95 gives 1.0, 96 gives 1.2 and 100 gives
            // 2.0. About two thirds of draws stay between 0.2 and 0.4.
            case En_DifficultyLevel.NORMAL:

                if (rand <= 65)
                {
                    time                = 0.003f * rand + 0.2000f;
                }

                else if (rand <= 95)
                {
                    time                = 0.020f * rand - 0.9000f;
                }

                else if (rand <= 100)
                {
                    time                = 0.200f * rand - 18f;
                }
                break;

            // HARD: rand 85 gives 0.3955, 86 gives 0.46, 95 gives 1.0 and 100 gives 2.0, so short
            // times dominate even more.
            case En_DifficultyLevel.HARD:
                if (rand <= 85)
                {
                    time                = 0.0023f * rand + 0.2000f;
                }

                else if (rand <= 95)
                {
                    time                = 0.06f * rand - 4.7000f;
                }

                else if (rand <= 100)
                {
                    time                = 0.200f * rand - 18f;
                }
                break;
        }

        return time;
    }
}

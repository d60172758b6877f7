/*
 * Drives one team during a match from game events. Init adds a net lookup and subscribes to
 * game-state, net-crossing, trajectory, set-scored and serving-position events. Each trajectory
 * event is tested with CheckBallShouldBeDefended: a point to defend starts the controller and
 * forwards the info to the current stage, and no point resets it. After a set is scored, stage
 * forwarding waits until this team reports its serving positions. Game states that are not ready
 * for play reset the controller.
 */
using UnityEngine;

public class TeamGamePlayControllerMatch : TeamGamePlayController
{
    public NetScript Pr_NetScript { get; internal set; }

    /// <summary>
    /// Set when a set is scored. While true, trajectory info is not forwarded to stages and a
    /// serving game state does not start play. Cleared by this team's serving-position event.
    /// </summary>
    private bool Pr_WaitForEventOnServingPositions { get; set; }

    public override void Init(TeamScript vrpTeam, GameRulesInfo vrpRulesInfo, GameRulesMatchDifficultyValues vrpDifficulty, TeamScript vrpOpponentTeam)
    {
        base.Init(vrpTeam, vrpRulesInfo, vrpDifficulty, vrpOpponentTeam);

        // Looked up after the base Init, once per Init; the net height is read from it for every
        // trajectory check.
        Pr_NetScript = FindObjectOfType<NetScript>();

        Pr_EventsManager.Ev_GameStateChanged += OnEventGameStateChanged;
        Pr_EventsManager.Ev_BallPassedNet += OnEventBallPassedNet;
        Pr_EventsManager.Ev_BallTrajectoryChanged += OnEventBallTrajectoryChanged;
        Pr_EventsManager.Ev_TeamScoredSet += OnEventTeamScoredSet;
        Pr_EventsManager.Ev_GameServingOnPositions += OnEventTeamReadyToServe;
    }
    

    /// <summary>
    /// Ignored outside play or when the event carries no touch info.
    /// </summary>
    private void OnEventBallTrajectoryChanged(BallTrajectoryChangedEvent vrpValues)
    {
        if(GameStateExtension.IsGameReadyForPlay(Pr_RulesInfo.Pr_GameState) == false || vrpValues.Pr_TouchedBallInfo == null)
        {
            return;
        }

        BallTrajectoryInfo lvPositionShouldBeDefended = null;

        // Touch info goes into the check only when the event allows it; otherwise only the
        // near-net and ground tests apply.
        if(vrpValues.CanUseTouchBallInfo() == true)
        {
            lvPositionShouldBeDefended = CheckBallShouldBeDefended(vrpValues.Pr_Trajectories, Pr_NetScript.GetNetHeight(), vrpValues.Pr_BallColliderRadius, vrpValues.Pr_TouchedBallInfo);
        }
        else
        {
            lvPositionShouldBeDefended = CheckBallShouldBeDefended(vrpValues.Pr_Trajectories, Pr_NetScript.GetNetHeight(), vrpValues.Pr_BallColliderRadius, null);
        }

        // Nothing to defend stops and resets the whole cycle; a point to defend starts play and
        // hands the chosen point to the current stage.
        if(lvPositionShouldBeDefended == null)
        {
            Reset();
        }
        else
        {
            OnEventStart();

            var lvData = CreateTrajectoryChangedInfo(vrpValues, lvPositionShouldBeDefended);

            OnEventBallTrajectoryChanged(this, lvData);
        }
    }

    /// <summary>
    /// Copies the event's ball data and adds the point chosen by CheckBallShouldBeDefended as the
    /// supposed target.
    /// </summary>
    private TeamGamePlayTrajectoryChangedInfo CreateTrajectoryChangedInfo(BallTrajectoryChangedEvent vrpInfo, BallTrajectoryInfo vrpSupposedTarget)
    {
        TeamGamePlayTrajectoryChangedInfo rVal = new TeamGamePlayTrajectoryChangedInfo();

        rVal.Pr_CurrentBallPosition = vrpInfo.Pr_BallPosition;
        rVal.Pr_TouchBallInfo = vrpInfo.Pr_TouchedBallInfo;
        rVal.Pr_Trajectories = vrpInfo.Pr_Trajectories;
        rVal.Pr_SupposedTarget = vrpSupposedTarget;
        rVal.Pr_TrajectoryUpdateReason = vrpInfo.Pr_InvokeReasong;

        return rVal;
    }

    private void OnEventBallPassedNet(Vector3 vrpPosition, BallScript vrpBall)
    {
        // A net crossing outside play resets instead of being evaluated.
        if(GameStateExtension.IsGameReadyForPlay(Pr_RulesInfo.Pr_GameState) == false)
        {
            Reset();
            return;
        }

        Vector3 lvPreviusHeading = Pr_Ball.Pr_CurrentTargetPos;
        Vector3 lvCurrentTarget = Pr_Ball.Pr_CurrentTargetPos;
        int lvTouches = 3;

        PlayerTouchedBallInfo lvLastTouch = vrpBall.Pr_LastPlayerTouchInfo;

        // Without a last touch, heading and target both fall back to the ball's current target and
        // the touch count to 3.
        if (lvLastTouch != null)
        {
            lvPreviusHeading = lvLastTouch.Pr_SupposedTarget;
            lvCurrentTarget = Pr_Ball.Pr_CurrentTargetPos;
            lvTouches = lvLastTouch.Pr_TeamTouchCount;
        }

        OnEventBallPassedNet(vrpPosition, lvPreviusHeading, lvCurrentTarget, lvTouches);
    }

    private void OnEventTeamReadyToServe(TeamScript vrpTeam, TeamServePositions vrpSender)
    {
        // Reacts only to this team's event and only while waiting. Clearing the flag makes it fire
        // once per scored set.
        if(Pr_WaitForEventOnServingPositions == true && Pr_Team == vrpTeam)
        {
            Pr_WaitForEventOnServingPositions = false;

            OnEventStart();
        }
    }

    private void OnEventTeamScoredSet(GameRulesPoints vrpPoints)
    {
        Pr_WaitForEventOnServingPositions = true;
    }

    private void OnEventGameStateChanged(En_GameState vrpGameState, GameRules vrpGameRules)
    {
        if(vrpGameState.IsGameReadyForPlay() == false)
        {
            Reset();
        }
        else
        {
            // A serving state starts play only when no serving-position wait is pending; other
            // ready states start play directly.
            if(vrpGameState.IsGameServing() == true)
            {
                if(Pr_WaitForEventOnServingPositions == false)
                {
                    OnEventStart();
                }
            }
            else
            {
                OnEventStart();
            }
        }
    }

    public void OnEventBallPassedNet(Vector3 vrpPosition, Vector3 vrpSupposedTarget, Vector3 vrpTargetPosition, int vrpTouchCount)
    {
        // Ignored while stopped, so a crossing cannot restart a reset controller.
        if(this.Pr_Working == false)
        {
            return;
        }

        // A crossing on the other side, seen from this team, resets the cycle. A crossing on this
        // team's side keeps it working.
        if(CheckIfTargetIsOnOtherSide(vrpPosition) == true)
        {
            Reset();
        }
        else
        {
            OnEventStart();
        }        
    }

    public override void OnEventBallTrajectoryChanged(TeamGamePlayController vrpController, TeamGamePlayTrajectoryChangedInfo vrpInfo)
    {
        // Forwarding is blocked while stopped or while waiting for serving positions.
        if(this.Pr_Working == false || Pr_WaitForEventOnServingPositions == true)
        {
            return;
        }

        // A net-caused update rewinds to Defend with the default stages before the current stage
        // is chosen.
        if(vrpInfo.Pr_TrajectoryUpdateReason == En_BallTrajectoryInvokeReason.NET)
        {
            ResetCurrentControllers();
        }

        var lvController = GetCurrentController();

        // The chosen stage is flagged as the only working one before it receives the trajectory
        // info.
        SetControllerWorking(lvController);

        lvController.OnEventBallTrajectoryChanged(vrpController, vrpInfo);
    }
}

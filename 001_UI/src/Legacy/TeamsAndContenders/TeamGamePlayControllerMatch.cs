/*
 * Drives a team's play controller from match events. Game-state, net-crossing, trajectory and
 * serving events, registered through handler attributes, either start the controller or reset it,
 * and a trajectory change that this team should defend is turned into trajectory info and passed
 * to the current stage. After a set is scored, trajectory changes are refused until the
 * serving-positions event names this team, and a serving state does not restart the controller
 * during that wait.
 */
using System;
using Ball;
using CameraUtils;
using Core.Attributes;
using Development.Logging;
using Match.InGameEvents;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TeamGamePlayControllerMatch : TeamGamePlayController
    {
        [SerializeField] private NetScript _netScript;

        /// <summary>
        /// Set when a set is scored and cleared only by the serving-on-positions event for this
        /// team; while set, trajectory changes are refused.
        /// </summary>
        private bool _waitingForEventOnServingPositions;

        private TeamGamePlayTrajectoryChangedInfo CreateTrajectoryChangedInfo(BallTrajectoryChangedEvent changeEvent,
            Ball.BallTrajectoryInfo supposedTarget)
        {
            return new TeamGamePlayTrajectoryChangedInfo
            {
                CurrentBallPosition = changeEvent.BallPosition,
                TouchBallInfo = changeEvent.TouchedBallInfo,
                Trajectories = changeEvent.Trajectories,
                SupposedTarget = supposedTarget,
                TrajectoryUpdateReason = changeEvent.InvokeReason
            };
        }

        public override void OnBallTrajectoryChangedEvent(TeamGamePlayController controller,
            TeamGamePlayTrajectoryChangedInfo trajectoryChangedInfo)
        {
            // This method needs Working already true, which is why the event handler calls
            // OnEventStart before invoking it.
            if (!Working || _waitingForEventOnServingPositions)
            {
                CoreLogger.Log(this, "OnBallTrajectoryChangedEvent not working or waiting for event on serving positions", LogLevel.Error);
                return;
            }

            // A trajectory change caused by the net restarts the cycle at Defense.
            if (trajectoryChangedInfo.TrajectoryUpdateReason == BallTrajectoryInvokeReason.Net)
            {
                ResetCurrentControllers();
            }

            // Only the current stage is marked working, so collisions meant for the other stages
            // fail their Working check.
            var currentController = CurrentController;
            SetControllerWorking(currentController);
            currentController.OnEventBallTrajectoryChanged(controller, trajectoryChangedInfo);
        }

        [CoreRegisterEventHandler(typeof(GameStateChangedEvent), false)]
        private void OnGameStateChangedEvent(object sender, EventArgs arg)
        {
            CoreLogger.Log(this, "TeamGamePlayControllerMatch.OnGameStateChangedEvent", LogLevel.EditorInfo);
            GameStateChangedEvent data = arg as GameStateChangedEvent;

            // Any state not ready for play fully resets the controller.
            if (!data.State.IsGameReadyForPlay())
            {
                Reset();
                return;
            }

            if (data.State.IsGameServing())
            {
                if (!_waitingForEventOnServingPositions)
                {
                    OnEventStart();
                }
            }
            else
            {
                OnEventStart();
            }
        }

        [CoreRegisterEventHandler(typeof(BallPassedNetEvent), false)]
        private void OnBallPassedNetEvent(object sender, EventArgs arg)
        {
            if (!RulesInfo.GameState.IsGameReadyForPlay())
            {
                Reset();
                return;
            }

            var data = arg as BallPassedNetEvent;
            Vector3 supposedTarget = BallScript.Instance.CurrentTargetPosition;
            Vector3 targetPosition = BallScript.Instance.CurrentTargetPosition;
            // Without last-touch info the touch count defaults to 3, and both target values come
            // from the ball's current target.
            int touchCount = 3;
            var ballInfo = BallScript.Instance.LastContenderTouchInfo;
            if (ballInfo != null)
            {
                supposedTarget = ballInfo.SupposedTarget;
                targetPosition = BallScript.Instance.CurrentTargetPosition;
                touchCount = ballInfo.TeamTouchCount;
            }

            OnEventBallPassedNet(data.Position, supposedTarget, targetPosition, touchCount);
        }

        [CoreRegisterEventHandler(typeof(BallTrajectoryChangedEvent), false)]
        private void OnBallTrajectoryChangedEvent(object sender, EventArgs arg)
        {
            var data = arg as BallTrajectoryChangedEvent;
            // Trajectory changes without touch info, or outside ready-for-play states, are ignored
            // without a reset.
            if (data.TouchedBallInfo == null)
            {
                return;
            }
            
            if (!RulesInfo.GameState.IsGameReadyForPlay())
            {
                return;
            }

            // Touch info feeds the defense rules only when the event allows it; otherwise only net
            // height, ball radius and the trajectories decide.
            var trajectoryFoundToDefend = CheckBallShouldBeDefended(data.Trajectories, _netScript.NetHeight,
                data.BallColliderRadius, data.CanUseTouchBallInfo ? data.TouchedBallInfo : null);
            // A trajectory this team should not defend stops and resets the controller.
            if (trajectoryFoundToDefend == null)
            {
                Reset();
                return;
            }

            OnEventStart();

            var infoForPlayers = CreateTrajectoryChangedInfo(data, trajectoryFoundToDefend);
            OnBallTrajectoryChangedEvent(this, infoForPlayers);
        }

        [CoreRegisterEventHandler(typeof(TeamScoredSetEvent), false)]
        private void OnTeamScoredSetEvent(object sender, EventArgs arg)
        {
            _waitingForEventOnServingPositions = true;
        }

        [CoreRegisterEventHandler(typeof(GameServingOnPositionsEvent), false)]
        private void OnGameServingOnPositionsEvent(object sender, EventArgs arg)
        {
            var data = arg as GameServingOnPositionsEvent;
            if (_waitingForEventOnServingPositions && Team == data.Team)
            {
                _waitingForEventOnServingPositions = false;
                OnEventStart();
            }
        }

        public void OnEventBallPassedNet(Vector3 position, Vector3 supposedTarget, Vector3 targetPosition,
            int touchCount)
        {
            if (!Working)
            {
                return;
            }

            // A ball crossing the net into the far half resets this team; a crossing into its own
            // half keeps it running.
            if (CheckIfTargetIsOnOtherSide(position))
            {
                Reset();
                return;
            }

            OnEventStart();
            if (touchCount == 2)
            {
                CheckIfTargetIsOnOtherSide(supposedTarget);
            }
        }
    }
}

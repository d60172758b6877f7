/*
 * Lets a human player aim the defensive receive. Once a receiver is chosen, this side's existing
 * crosshairs are removed, a defend crosshair is attached to the receiver with its accuracy
 * shrinking over a difficulty-based time, and the receiver and teammates move into place. On the
 * ball collision the crosshair's last position and accuracy choose the pass target and time;
 * without usable crosshair data the ball goes to a random field point at the worst time.
 */
using CommonNetworkLayer.Types;
using Core.Attributes;
using Development.Logging;

namespace Legacy.TeamsAndContenders
{
    public class TeamGamePlayDefenseUser : TeamGamePlayDefense
    {
        private CrosshairDragController _crosshair;

        [field: CoreInject]
        protected override Rules.GameRules GameRules { get; }

        protected override void OnEventBallTrajectoryChangedPlayerSelected(TeamGamePlayController controller,
            TeamGamePlayTrajectoryChangedInfo info, ContenderScript contenderToReceiveBall, float timeToTarget,
            UnityEngine.Vector3 positionReceiveBall)
        {
            // An update requested on demand does not rebuild the crosshair or move any players.
            if (info.TrajectoryUpdateReason == BallTrajectoryInvokeReason.AskedForUpdate)
            {
                CoreLogger.Log(this,
                    "Defense contender cant got o defense position because update reason doesnt match.",
                    LogLevel.Error);
                return;
            }

            controller.CrosshairsManager.DestroyAllCrosshairs(IsTeamUp);

            CrosshairController = Legacy.TeamsAndContenders.CrosshairController.CreateCrosshairDefend(false);
            _crosshair = controller.CrosshairsManager.AddController(contenderToReceiveBall, CrosshairController, false);
            _crosshair.OnDestroyed += OnCrosshairDragControllerDestroyed;
            CrosshairController.Start(new CrosshairAccuracyInitData(PassValues.StartingScale,
                PassValues.EndingScale, PassValues.GetTimeFromMaxToMin(GameRules.DifficultyLevel), true,
                contenderToReceiveBall.Strength.IsMotivated), null, true, null);

            contenderToReceiveBall.ActionPassDown.PrepareForPassDownOnPosition(positionReceiveBall, timeToTarget);
            ContenderIdForAction = contenderToReceiveBall.ContenderInfo.Id;

            MovePlayerToPosition(positionReceiveBall, contenderToReceiveBall);
            MovePlayersToAttackingPositions(controller, contenderToReceiveBall);
        }

        /// <summary>
        /// Clears the stored reference only when the destroyed renderer is the current crosshair,
        /// so a late destruction of an older one cannot drop a newer one.
        /// </summary>
        private void OnCrosshairDragControllerDestroyed(CrosshairRendererBase renderer)
        {
            renderer.OnDestroyed -= OnCrosshairDragControllerDestroyed;
            if (_crosshair == renderer)
            {
                _crosshair = null;
            }
        }

        public override bool OnPlayerCollidedWithBall(TeamGamePlayController controller,
            TeamGamePlayPlayerCollisionInfo collisionInfo)
        {
            // Without a crosshair the touch is refused and the receiver id stays set for a later
            // collision.
            if (CrosshairController == null)
            {
                return false;
            }

            if (_crosshair != null)
            {
                // A drag that never started refuses the touch; a drag still running, or one not
                // used as movement, triggers the automatic random receive.
                if (!_crosshair.DragEverStarted)
                {
                    return false;
                }

                if (_crosshair.DragState != DragState.Ended || !_crosshair.IsDragAsMovement)
                {
                    RandomAutomaticReceive(controller, collisionInfo);
                    OnPassMade(controller, collisionInfo.Contender);
                    Reset();
                    return true;
                }
            }

            CrosshairController.Stop();
            var info = CrosshairController.GetCurrentDataInfo();
            if (info == null)
            {
                RandomAutomaticReceive(controller, collisionInfo);
                OnPassMade(controller, collisionInfo.Contender);
                Reset();
                return true;
            }

            // The target is scattered around the crosshair's last position within its accuracy
            // radius, and the accuracy sets the pass time through CalculateHowFast.
            var position = GetPassPosition(info.CrosshairLastPosition, info.Accuracy.ValueRadius);
            var time = GetPassTime(info.Accuracy.Accuracy);
            collisionInfo.Contender.ActionPassDown.PassToPosition(BallScript.Instance, position, time, false,
                info.Accuracy.Accuracy, PassValues, false);
            OnPassMade(controller, collisionInfo.Contender);
            Reset();

            return true;
        }

        protected void RandomAutomaticReceive(TeamGamePlayController controller,
            TeamGamePlayPlayerCollisionInfo collisionInfo)
        {
            collisionInfo.Contender.ActionPassDown.PassToPosition(BallScript.Instance, RandomPositionInField(),
                PassValues.WorstTimeValue(GameRules.DifficultyLevel), false, 0f, PassValues, false);
        }

        /// <summary>
        /// The base resets stop the crosshair and clear its reference before the drag controller is
        /// destroyed.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            _crosshair?.DestroyNow();
        }
    }
}

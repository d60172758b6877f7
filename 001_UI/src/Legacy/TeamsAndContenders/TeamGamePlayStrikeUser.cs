/*
 * Player-controlled strike stage. On a trajectory update it replaces this side's crosshairs with
 * an attack crosshair on the receiver. On ball contact it reads the crosshair's position, accuracy
 * and force to strike or pass upward. _crosshair tracks the drag controller and is cleared through
 * its OnDestroyed event. A non-swipe contact counts only after the drag has ended as movement. A
 * successful action calls Reset, which clears the flags and destroys the crosshair.
 */
using Core.Attributes;
using Rules;
using Saveable;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    public class TeamGamePlayStrikeUser : TeamGamePlayStrike
    {
        /// <summary>
        /// Set when a crosshair is created here or handed over by OnCrosshairsControllersPassed. It
        /// is nulled when that renderer reports its destruction.
        /// </summary>
        private CrosshairDragController _crosshair;

        [field: CoreInject] protected override GameRules GameRules { get; }

        protected override void OnEventBallTrajectoryChangedPlayerSelected(TeamGamePlayController controller, TeamGamePlayTrajectoryChangedInfo info, ContenderScript contenderToReceiveBall, float timeToTarget,
            Vector3 positionReceiveBall)
        {
            // A requested refresh is ignored, so it neither reselects the receiver nor rebuilds
            // the crosshairs.
            if (info.TrajectoryUpdateReason == BallTrajectoryInvokeReason.AskedForUpdate)
            {
                return;
            }

            base.OnEventBallTrajectoryChangedPlayerSelected(controller, info, contenderToReceiveBall, timeToTarget, positionReceiveBall);
            
            // A swipe strike needs no aiming crosshair; the base call has already prepared the
            // receiver.
            if (IsSwipeAttack)
            {
                return;
            }
            
            controller.CrosshairsManager.DestroyAllCrosshairs(IsTeamUp);
            
            CrosshairController = CrosshairController.CreateCrosshairAttack();
            _crosshair = controller.CrosshairsManager.AddController(contenderToReceiveBall, CrosshairController);
            // Subscribing here lets _crosshair be cleared when the drag controller is destroyed
            // elsewhere.
            _crosshair.OnDestroyed += OnCrosshairDragControllerDestroyed;
            
            // The accuracy scale moves from StartingScale to EndingScale over the
            // difficulty-dependent time, and the receiver's motivation is passed along.
            var accuracy = new CrosshairAccuracyInitData(
                PassValues.StartingScale, PassValues.EndingScale, PassValues.GetTimeFromMaxToMin(GameRules.DifficultyLevel), true, contenderToReceiveBall.Strength.IsMotivated
            );
            
            var force = CreateForceInitData(true);

            // An upward pass has no force phase, so the crosshair starts with accuracy only.
            if (UseUpPass)
            {
                force = null;
            }
            
            CrosshairController.Start(accuracy, force);
        }

        private void OnCrosshairDragControllerDestroyed(CrosshairRendererBase renderer)
        {
            // The handler is unsubscribed first. The field is cleared only if it still refers to
            // this renderer, because a newer crosshair may already have replaced it.
            renderer.OnDestroyed -= OnCrosshairDragControllerDestroyed;

            if (_crosshair == renderer)
            {
                _crosshair = null;
            }
        }

        public override void Reset()
        {
            base.Reset();

            _crosshair?.DestroyNow();
        }

        public override bool OnPlayerCollidedWithBall(TeamGamePlayController controller,
            TeamGamePlayPlayerCollisionInfo collisionInfo)
        {
            // Without a crosshair controller the contact is not handled and false is returned.
            if (CrosshairController == null)
            {
                return false;
            }
            
            if (_crosshair != null && !IsSwipeAttack)
            {
                // For a normal strike the contact is ignored until the drag has ended and was a
                // movement drag.
                if (_crosshair.DragState != DragState.Ended || !_crosshair.IsDragAsMovement)
                {
                    return false;
                }
            }
            
            CrosshairController.Stop();
            
            var data = CrosshairController.GetCurrentDataInfo();
            
            if (data == null)
            {
                return false;
            }

            // GetPassPosition takes the crosshair's last position and the accuracy radius.
            var passPosition = GetPassPosition(data.CrosshairLastPosition, data.Accuracy.ValueRadius);
            float accuracyValue = data.Accuracy.Accuracy;
            
            if (UseUpPass)
            {
                OnPlayerCollidedWithBallForUpPass(controller, collisionInfo, passPosition, controller.Pass.GetPassTime(accuracyValue), accuracyValue);
                Reset();
                return true;
            }
            
            float time = 0;
            bool wasOverFlow = false;
            
            // A swipe takes its time from speed and accuracy; otherwise the force value and its
            // overflow flag are used.
            if (IsSwipeAttack)
            {
                time = CalculateStrikePassTimeFromVelocity(collisionInfo.BallPosition, passPosition, collisionInfo.Contender, data);
            }
            else
            {
                time = data.Force.Value;
                wasOverFlow = data.Force.WasOverFlow;
            }

            // State is reset only when the strike is accepted. On false, the flags and crosshair
            // are kept, so a later contact can try again.
            if (collisionInfo.Contender.Strike.StrikeToPosition(BallScript.Instance, passPosition, accuracyValue, time, wasOverFlow, PassValues))
            {
                Reset();
                return true;
            }

            return false;
        }

        public override void OnCrosshairsControllersPassed(TeamGamePlayController controller, TeamGamePlayBase invokingController, CrosshairController crosshairController, CrosshairDragController crosshairDrag)
        {
            // Adopts the given controllers as they are; no destruction handler is attached to them
            // here.
            CrosshairController = crosshairController;
            _crosshair = crosshairDrag;
        }
    }
}

/*
 * Runs the strike stage. A selected receiver either strikes or, when it is far from zero on z or
 * is a libero, gets ready for an upward pass instead, and crosshair accuracy is turned into a
 * strike flight time. Two flags share the state: IsSwipeAttack is set by OnEventSwipeStrike and
 * UseUpPass by OnEventPlayerSelected. Collider checks, trajectory handling and collision handling
 * in subclasses read these flags, and only Reset clears them. Both selection paths, the
 * trajectory-driven one and the swipe one, build a TeamStrikeSelectedInfo and end in
 * OnEventPlayerSelected.
 */
using System;
using CommonNetworkLayer.Types;
using Match.InGameEvents;
using Saveable;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    public abstract class TeamGamePlayStrike : TeamGamePlayBase
    {
        /// <summary>
        /// Range only limits the Inspector slider and the code never clamps these values. Both
        /// bounds are first lowered by ModifySpeed and then interpolated by accuracy in
        /// CalculateStrikePassTimeFromVelocity.
        /// </summary>
        [Range(5,40)]
        public float MinSpeed = 11;
        [Range(5,60)]
        public float MaxSpeed = 15;
        
        /// <summary>
        /// While true, trajectory changes are ignored and the receiver is told it is a swipe
        /// strike. Only Reset clears it.
        /// </summary>
        protected bool IsSwipeAttack;

        /// <summary>
        /// When true, the Worst collider is accepted too, and the collision is handled as an upward
        /// pass rather than a strike.
        /// </summary>
        protected bool UseUpPass;
        
        /// <summary>
        /// ModifySpeed reads only the absolute z of this position.
        /// </summary>
        public Vector3 PlaymakerPositionDuringPass;
        
        public abstract void OnCrosshairsControllersPassed(TeamGamePlayController controller, TeamGamePlayBase invokingController, CrosshairController crosshairController, CrosshairDragController crosshairDrag);

        protected override bool IsCorrectCollider(ContenderColliderType type)
        {
            // In up-pass mode the Worst collider counts as well as Strike.
            if (UseUpPass && type == ContenderColliderType.Worst)
            {
                return true;
            }
            
            return type == ContenderColliderType.Strike;
        }

        public override void OnEventBallTrajectoryChanged(TeamGamePlayController controller,
            TeamGamePlayTrajectoryChangedInfo info)
        {
            // A swipe strike has already chosen its receiver, so a later trajectory update must
            // not pick one again.
            if (IsSwipeAttack)
            {
                return;
            }
            
            OnEventBallTrajectoryChangedSelectPlayer(controller, info, ContenderStageType.Strike);
        }
        

        /// <summary>
        /// Example: MinSpeed 11, MaxSpeed 15, playmaker z of 1 (no reduction) and accuracy 0.5 give
        /// a speed of 13. The time for that speed comes from CalculateTimeForSpeed and is floored
        /// at 0.
        /// </summary>
        protected virtual float CalculateStrikePassTimeFromVelocity(Vector3 fromPosition, Vector3 toPosition, ContenderScript attackingPlayer, CrosshairDataInfo data)
        {
            float minSpeed = MinSpeed;
            float maxSpeed = MaxSpeed;

            minSpeed = ModifySpeed(minSpeed, PlaymakerPositionDuringPass);
            maxSpeed = ModifySpeed(maxSpeed, PlaymakerPositionDuringPass);
            
            float accuracy = data.Accuracy.Accuracy;
            
            // Accuracy 1 gives maxSpeed and accuracy 0 gives minSpeed, with a linear blend between
            // them.
            float speed = (maxSpeed - minSpeed) * accuracy + minSpeed;

            return Mathf.Max(fromPosition.CalculateTimeForSpeed(toPosition, speed), 0);
        }

        /// <summary>
        /// Beyond 2 units of |z|, each further unit takes 5 off the speed, with 5 as the floor. For
        /// example, z = 3 turns 15 into 10, and z = 4 turns 15 into 5 and 11 into 1, which is
        /// floored to 5, so both bounds meet and accuracy no longer matters.
        /// </summary>
        protected virtual float ModifySpeed(float speed, Vector3 vrpPlaymakerPosition)
        {
            float distanceFromPlaymakerPosition = Mathf.Abs(vrpPlaymakerPosition.z);
            
            if (distanceFromPlaymakerPosition > 2)
            {
                distanceFromPlaymakerPosition -= 2;
                float removalSpeed = 5 * distanceFromPlaymakerPosition;
                speed -= removalSpeed;

                return Mathf.Max(speed, 5);
            }

            return speed;
        }

        public virtual void OnEventSwipeStrike(TeamGamePlayController controller, ContenderScript contenderToReceiveBall,
            float timeToTarget, Vector3 positionReceiveBall, float percentPassStrength, Vector3? imitatedStrikeTarget = null, float timeToTargetImitated = -1)
        {
            // Set before OnEventPlayerSelected so that PrepareForStrikeOnPosition receives true,
            // and so that later trajectory events are skipped.
            IsSwipeAttack = true;

            var info = new TeamStrikeSelectedInfo(contenderToReceiveBall, positionReceiveBall, percentPassStrength);
            // The imitated target stays null and the imitated time stays -1 unless the caller
            // supplies them.
            info.ImitatedTarget = imitatedStrikeTarget;
            info.ImitatedTime = timeToTargetImitated;
            OnEventPlayerSelected(controller, contenderToReceiveBall, timeToTarget, positionReceiveBall, info);
        }

        protected override void OnEventBallTrajectoryChangedPlayerSelected(TeamGamePlayController controller, TeamGamePlayTrajectoryChangedInfo trajectoryChangedInfo, ContenderScript contenderToReceiveBall, float timeToTarget,
            Vector3 positionReceiveBall)
        {
            // The info carries the touch's supposed target and pass strength, not
            // positionReceiveBall.
            var info = new TeamStrikeSelectedInfo(contenderToReceiveBall, trajectoryChangedInfo.TouchBallInfo.SupposedTarget, trajectoryChangedInfo.TouchBallInfo.PercentPassStrength);
            
            OnEventPlayerSelected(controller, contenderToReceiveBall, timeToTarget, positionReceiveBall, info);
        }

        protected virtual void OnEventPlayerSelected(TeamGamePlayController controller, ContenderScript contenderToReceiveBall,
            float timeToTarget, Vector3 positionReceiveBall, TeamStrikeSelectedInfo strikeInfo)
        {
            // Recorded before the branch, so both the up-pass path and the strike path set the
            // acting contender.
            ContenderIdForAction = contenderToReceiveBall.ContenderInfo.Id;
            
            // Beyond 4.5 on z, or for a libero, the receiver passes upward. The striker-selected
            // event is then never published.
            if (Mathf.Abs(positionReceiveBall.z) > 4.5f || contenderToReceiveBall.ContenderInfo.Info.Position ==
                global::TeamsAndContenders.Single.ContenderPositionName.LIBERO)
            {
                UseUpPass = true;
                
                // The current movement is stopped before the receiver is sent to the receive
                // position.
                contenderToReceiveBall.Movement.StopMovement();
                contenderToReceiveBall.Movement.MoveContenderToPosition(positionReceiveBall, ContenderMovementType.Normal, false, false);
                
                contenderToReceiveBall.ActionPass.PrepareForPassTopOnPosition(positionReceiveBall, timeToTarget);
                return;
            }
            
            this.Publish(new TeamStrikerSelectedEvent(strikeInfo));
            
            contenderToReceiveBall.Strike.PrepareForStrikeOnPosition(positionReceiveBall, timeToTarget, BallScript.Instance, false, IsSwipeAttack);
        }

        /// <summary>
        /// Does nothing unless OnEventPlayerSelected has set UseUpPass.
        /// </summary>
        public void OnPlayerCollidedWithBallForUpPass(TeamGamePlayController controller, TeamGamePlayPlayerCollisionInfo collisionInfo, Vector3 passPosition, float timeToTarget, float accuracyValue)
        {
            if (UseUpPass)
            {
                collisionInfo.Contender.ActionPass.PassToPosition(BallScript.Instance, passPosition, timeToTarget, false, accuracyValue, controller.Pass.PassValues, false, true);
            }
        }

        public override void Reset()
        {
            // The base state is reset first, then both strike flags are cleared.
            base.Reset();

            UseUpPass = false;
            IsSwipeAttack = false;
        }

        /// <summary>
        /// Best and worst times and the ramp time are read from PassValues at the current
        /// difficulty. The ramp time is 0.8, 0.65 or 0.5 by level.
        /// </summary>
        public virtual CrosshairForceInitData CreateForceInitData(bool startForceOnPositionChanged = true)
        {
            return new CrosshairForceInitData(PassValues.BestTimeValue(GameRules.DifficultyLevel), PassValues.WorstTimeValue(GameRules.DifficultyLevel),
                PassValues.ForceTimeFromMaxToMin(GameRules.DifficultyLevel), PassValues.UserForceSecondFunction, PassValues.ForcePercentStartSecondFunctionOn,
                PassValues.ForceTimeValueStartSecondFunction)
            {
                StartForceOnPositionChanged = startForceOnPositionChanged
            };
        }
    }
}

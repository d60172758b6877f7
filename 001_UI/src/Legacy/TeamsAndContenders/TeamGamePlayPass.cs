/*
 * Handles a team's second touch of the ball (the pass). Once a receiver is chosen after a
 * trajectory change, it announces the striker, remembers where that receiver meets the ball and
 * sets a deadline for handling it. Derived classes combine its helpers into a normal pass, a swipe
 * pass to a chosen attacker plus a decoy, or a trick strike by a setter near the net. PassInfo,
 * PositionReceiveBall, the incoming pass strength and the UseUpStrike, UsingSwipePass and
 * SwipeIntended flags are filled in by different callbacks and read when the ball is touched, so
 * Reset clears the plan and flags between rallies. SetCurrentTimeToHandleBall must run before any
 * timing helper reads the remaining time.
 */
using System;
using System.Collections.Generic;
using Core.Attributes;
using CommonNetworkLayer.Types;
using TeamsAndContenders;
using TeamsAndContenders.Single;
using JetBrains.Annotations;
using UnityEngine;
using Match.InGameEvents;
using Legacy.TeamsAndContenders;

namespace Legacy.TeamsAndContenders
{
    public abstract class TeamGamePlayPass : TeamGamePlayBase
    {
        /// <summary>
        /// Height written into every position that GetPassPosition returns in this class, whatever
        /// y the base class produced.
        /// </summary>
        private const float SECOND_PASS_HEIGHT = 3.1f;


        /// <summary>
        /// Planned target, duration and accuracy radius that OnPlayerCollidedWithBall uses; while
        /// it is null that method returns false without passing.
        /// </summary>
        public TeamGamePlayPassInfo PassInfo;
        /// <summary>
        /// When true, touches are matched against the Strike collider instead of Worst, and the
        /// receiver attacks instead of passing; StrikeFromSecondBallIfCan sets it.
        /// </summary>
        protected bool UseUpStrike = false;
        protected bool UsingSwipePass = false;
        /// <summary>
        /// True between InvokeSwipeIntentionEvent and InvokeSwipeEvent, so a collision handler can
        /// take the prepared PassInfo instead of reading the crosshair.
        /// </summary>
        protected bool SwipeIntended = false;

        /// <summary>
        /// Point where the selected receiver meets the ball; its z is the distance from the net
        /// plane at z = 0 that IsTrickPossible limits.
        /// </summary>
        protected Vector3 PositionReceiveBall;

        /// <summary>
        /// Pass strength from the previous touch; the lower it is, the more ModifySpeed cuts the
        /// swipe pass speeds. It keeps its old value when a trajectory change carries no touch
        /// info.
        /// </summary>
        protected float PercentPassStrengthInfoReceiveDefend;

        /// <summary>
        /// Absolute Time.time deadline by which the receiver must handle the ball.
        /// </summary>
        private float _timeToTarget;


        /// <summary>
        /// Chooses which contender collider counts as a touch: Worst for a normal pass, Strike once
        /// the receiver has switched to an attack.
        /// </summary>
        protected override bool IsCorrectCollider(ContenderColliderType colliderType)
        {
            if (UseUpStrike == false)
            {
                return colliderType == ContenderColliderType.Worst;
            }
            else
            {
                return colliderType == ContenderColliderType.Strike;
            }
        }

        /// <summary>
        /// Stores the deadline as an absolute time, so later reads give the time still left; called
        /// at Time.time 10 with 1.5, it stores 11.5.
        /// </summary>
        protected virtual void SetCurrentTimeToHandleBall(float timeToTarget)
        {
            _timeToTarget = Time.time + timeToTarget;
        }

        protected virtual float GetCurrentTimeToHandleBall()
        {
            // Seconds left before the deadline, negative once it has passed; with the deadline at
            // 11.5, a read at 10.5 returns 1.0.
            return _timeToTarget - Time.time;
        }

        /// <summary>
        /// Records the incoming pass strength when touch info exists, then hands receiver selection
        /// for the Pass stage to the base class.
        /// </summary>
        public override void OnEventBallTrajectoryChanged(TeamGamePlayController controller,
            TeamGamePlayTrajectoryChangedInfo info)
        {
            if (info != null && info.TouchBallInfo != null)
            {
                PercentPassStrengthInfoReceiveDefend = info.TouchBallInfo.PercentPassStrength;
            }

            base.OnEventBallTrajectoryChangedSelectPlayer(controller, info, ContenderStageType.Pass);
        }

        protected override Vector3 GetPassPosition(Vector3 center, float radius)
        {
            var position = base.GetPassPosition(center, radius);

            position.y = SECOND_PASS_HEIGHT;

            return position;
        }


        /// <summary>
        /// Publishes the chosen receiver with its receive point, then the strike preparation with
        /// the team id and the time to target; derived classes add crosshair and movement setup on
        /// top of this.
        /// </summary>
        protected override void OnEventBallTrajectoryChangedPlayerSelected(TeamGamePlayController controller,
            TeamGamePlayTrajectoryChangedInfo info, ContenderScript contenderToReceiveBall, float timeToTarget,
            Vector3 positionReceiveBall)
        {
            Publish(new TeamStrikerSelectedEvent(new TeamStrikeSelectedInfo(contenderToReceiveBall,
                positionReceiveBall, 1f)));
            Publish(new ContenderPreparingForStrikeEvent(positionReceiveBall,
                new ContenderActionStrikeInfo(controller.Team.TeamId, timeToTarget)));
        }

        /// <summary>
        /// A trick needs a setter whose receive point lies within 2 units of the net plane (|z|
        /// &lt;= 2) and, when checkWithSecondLine is set, who is not in the second line. A null
        /// contender falls back to the one stored in ContenderIdForAction, and if that lookup also
        /// gives null the result is false. For example, a receive z of -1.8 passes and 2.3 fails.
        /// </summary>
        public bool IsTrickPossible(TeamGamePlayController controller, bool checkWithSecondLine,
            [CanBeNull] ContenderScript contender)
        {
            var contenderForAction = contender == null ? GetPlayerWithId(ContenderIdForAction, controller) : contender;

            if (contenderForAction == null || (Mathf.Abs(PositionReceiveBall.z) > 2f) ||
                contenderForAction.ContenderInfo.Info.Position != ContenderPositionName.SETTER ||
                (checkWithSecondLine && controller.CurrentPositionSet.IsPlayerFromSecondLine(contenderForAction)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the time the contender needs to strike at PositionReceiveBall with the time
        /// left before handling; 0.6 s needed with 0.8 s left returns true. The resolved contender
        /// must be non-null, so IsTrickPossible is checked first wherever both are used.
        /// </summary>
        public bool IsTrickTimePossible(TeamGamePlayController controller, [CanBeNull] ContenderScript contender)
        {
            var contenderForAction = contender == null ? GetPlayerWithId(ContenderIdForAction, controller) : contender;

            var timeForTrick =
                contenderForAction.ActionStrikeUp.GetTimeForStrikeOnPosition(PositionReceiveBall);

            return timeForTrick <= GetCurrentTimeToHandleBall();
        }

        /// <summary>
        /// Combines both trick checks for the contender in ContenderIdForAction; the timing check
        /// runs only after the role and position check passes.
        /// </summary>
        public virtual bool CanStrikeFromSecondBall(TeamGamePlayController renrozoController, bool renrozoCheckWithSecondLine)
        {
            var contenderForAction = GetPlayerWithId(ContenderIdForAction, renrozoController);

            if (!IsTrickPossible(renrozoController, renrozoCheckWithSecondLine, contenderForAction))
            {
                return false;
            }

            var isTimePossible = IsTrickTimePossible(renrozoController, contenderForAction);
            return isTimePossible;
        }

        /// <summary>
        /// With checkCondition set, it returns false unless the trick checks pass without the
        /// second-line restriction. It then cancels the receiver's pass animation, prepares an
        /// upward strike at PositionReceiveBall within the remaining time, and sets UseUpStrike so
        /// later touches use the Strike collider. The return value is that assignment, true.
        /// </summary>
        protected virtual bool StrikeFromSecondBallIfCan(TeamGamePlayController controller, bool checkCondition)
        {
            if (checkCondition && CanStrikeFromSecondBall(controller, false) == false)
            {
                return false;
            }

            var contenderForAction = GetPlayerWithId(ContenderIdForAction, controller);

            contenderForAction.ActionPass.CancelAnimation();

            contenderForAction.ActionStrikeUp.PrepareForStrikeOnPosition(PositionReceiveBall,
                GetCurrentTimeToHandleBall(), controller.CurrentPositionSet.IsPlayerFromSecondLine(contenderForAction));

            return UseUpStrike = true;
        }

        /// <summary>
        /// Returns the contender nearest to position, taken from the playing list the controller
        /// builds for the given time and ContenderIdForAction.
        /// </summary>
        protected virtual ContenderScript FindPlayerForStrikeFromPosition(TeamGamePlayController controller,
            Vector3 position, float overallTimeToPass)
        {
            var playersForAttack = controller.CreatePlayingPlayersList(null, overallTimeToPass, false,
                    ContenderIdForAction);

            var closestContender =
                SelectReceivingContender.FindClosestContenderToTarget(position, out _, playersForAttack);

            return closestContender;
        }

        /// <summary>
        /// Picks a decoy from the attack-eligible contenders not in excludedContenders, aims at a
        /// point 2.25 forward toward the net from where it stands, and starts its fake strike.
        /// Returns that point and the strike sequence time, or (null, -1) when no contender is
        /// left.
        /// </summary>
        protected virtual Tuple<Vector3?, float> FindPlayerAndStrikeImitating(TeamGamePlayController controller,
            List<ContenderScript> excludedContenders, Vector3 correctPosition, float overallTimeToPass)
        {
            var contenders = controller.CurrentPositionSet.GetPlayersForAttack(controller.Contenders, null)
                .FindAll(x => !excludedContenders.Contains(x));

            if (contenders.Count == 0)
            {
                return new Tuple<Vector3?, float>(null, -1f);
            }

            var index = Core.Collections.CollectionsExtension.Random.Range(0, contenders.Count - 1);
            // The clamp keeps the index inside the list, whatever the random range returns.
            index = Mathf.Clamp(index, 0, contenders.Count - 1);

            var contender = contenders[index];
            var fakePassPosition =
                MoveVectorForwardToNetForTeam(contender.transform.position, 2.25f);

            var timeToSetPlayerToAttack = SetImitatingPlayerSwipeToAttack(controller, fakePassPosition,
                overallTimeToPass,
                contender);

            return new Tuple<Vector3?, float>(fakePassPosition, timeToSetPlayerToAttack);
        }

        /// <summary>
        /// Pass duration is the largest of three values: the travel time at the swipe speed, the
        /// attacker's strike sequence time minus the time left plus a 0.25 margin, and a floor of
        /// 0.3. With a travel time of 0.6 and a sequence of 1.2 with 0.5 left (1.2 - 0.5 + 0.25 =
        /// 0.95), the result is 0.95.
        /// </summary>
        protected virtual float CalculateSwipePassTime(Vector3 fromPosition, Vector3 toPosition,
            ContenderScript attackingContender, CrosshairDataInfo data)
        {
            var currentTimeForPass = GetCurrentTimeToHandleBall();
            var timeSequenceForStrike =
                attackingContender.Strike.GetTimeSequenceForStrikeOnPosition(toPosition, 0f) -
                currentTimeForPass + 0.25f;
            var speed = GetSwipePassTime(data);
            var result = Mathf.Max(
                Mathf.Max(VectorsExtension.CalculateTimeForSpeed(fromPosition, toPosition, speed),
                    timeSequenceForStrike), 0.3f);

            return result;
        }

        /// <summary>
        /// Interpolates between the minimum and maximum pass speeds, both first lowered by
        /// ModifySpeed, weighted by crosshair accuracy. Min 6, max 10 and accuracy 0.5 give 8.
        /// </summary>
        protected virtual float GetSwipePassTime(CrosshairDataInfo info)
        {
            var minSpeed = PassValues.GetPassMinSpeedMetersPerSecond();
            var maxSpeed = PassValues.GetPassMaxSpeedMetersPerSecond();
            minSpeed = ModifySpeed(minSpeed, PercentPassStrengthInfoReceiveDefend);
            maxSpeed = ModifySpeed(maxSpeed, PercentPassStrengthInfoReceiveDefend);
            var percent = info.Accuracy.Accuracy;

            return (maxSpeed - minSpeed) * percent + minSpeed;
        }

        /// <summary>
        /// Subtracts up to 4 from the speed as pass strength falls, with 2 as the lower bound.
        /// Speed 12 at strength 0.25 gives 12 - 3 = 9; speed 4 at strength 0 gives max(2, 0) = 2.
        /// </summary>
        protected virtual float ModifySpeed(float speed, float percentPassStrength)
        {
            var wPassStrength = (1f - percentPassStrength);
            return Mathf.Max(2f, speed - 4f * wPassStrength);
        }

        /// <summary>
        /// Hands the attack to the controller's Strike object: first the swipe strike for the
        /// chosen attacker with the optional decoy target and its time, then the crosshair
        /// controllers.
        /// </summary>
        protected virtual void SetSwipePlayerToAttack(TeamGamePlayController controller, Vector3 position,
            float overallTimeToPass, float percentPassStrength, ContenderScript contender,
            Vector3? imitatedStrikePosition,
            CrosshairDragController dragController, float timeToImitatedTarget = -1f)
        {
            var strike = controller.Strike;
            strike.OnEventSwipeStrike(controller, contender, overallTimeToPass, position, percentPassStrength,
                imitatedStrikePosition, timeToImitatedTarget);
            strike.OnCrosshairsControllersPassed(controller, this, CrosshairController, dragController);
        }

        /// <summary>
        /// Stores where the passer stood, for the controller's Strike object.
        /// </summary>
        protected virtual void OnPassMade(TeamGamePlayController controller, ContenderScript contender)
        {
            controller.Strike.PlaymakerPositionDuringPass = contender.transform.position;
        }

        /// <summary>
        /// Decoy timing is the larger of the contender's own sequence time and the overall pass
        /// time minus a random 0.2 to 0.5 s. A sequence of 0.9, an overall time of 1.6 and a random
        /// 0.3 give max(0.9, 1.3) = 1.3.
        /// </summary>
        protected virtual float SetImitatingPlayerSwipeToAttack(TeamGamePlayController controller, Vector3 position,
            float overallTimeToPass, ContenderScript contender)
        {
            var timeSequenceForPass = Mathf.Max(
                contender.Strike.GetTimeSequenceForStrikeOnPosition(position, overallTimeToPass),
                overallTimeToPass - Core.Collections.CollectionsExtension.Random.Range(0.2f, 0.5f));

            contender.Strike.PrepareForStrikeOnPosition(position, timeSequenceForPass, BallScript.Instance, true, true);
            return timeSequenceForPass;
        }

        /// <summary>
        /// Доступен ли свайпающий пас
        /// </summary>
        public bool IsSwipePossible(ContenderScript contender, Vector3? ballPosition = null)
        {
            // Uses the given ball position when there is one, otherwise the contender's current
            // position, and requires |z| < 2.5 from the net plane.
            return contender.ContenderInfo.Info.Position.Equals(ContenderPositionName.SETTER) &&
                   Mathf.Abs((ballPosition ?? contender.ContenderInfo.CurrentPosition).z) < 2.5f;
        }

        /// <summary>
        /// Returns false when there is no plan. Otherwise the touching contender passes to the
        /// stored target with the stored time and radius, and PassToPosition's result is returned.
        /// </summary>
        public override bool OnPlayerCollidedWithBall(TeamGamePlayController controller,
            TeamGamePlayPlayerCollisionInfo collisionInfo)
        {
            if (PassInfo == null)
            {
                return false;
            }

            return collisionInfo.Contender.ActionPass.PassToPosition(BallScript.Instance, PassInfo.PassPosition,
                PassInfo.PassTime, false,
                PassInfo.PercentRadius, PassValues, PassInfo.ShouldNotNextPlayerGoToBall, false);
        }

        /// <summary>
        /// After the base reset, drops the pass plan and the three mode flags, so no stale swipe or
        /// strike choice carries into the next rally.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            PassInfo = null;
            UsingSwipePass = false;
            UseUpStrike = false;
            SwipeIntended = false;
        }

        /// <summary>
        /// Marks a swipe as intended before notifying, so handlers already see the flag.
        /// </summary>
        protected void InvokeSwipeIntentionEvent()
        {
            SwipeIntended = true;
            Publish(new SwipeIntentionEvent());
        }

        /// <summary>
        /// Clears the intention flag before announcing the actual swipe.
        /// </summary>
        protected void InvokeSwipeEvent()
        {
            SwipeIntended = false;
            Publish(new SwipeEvent());
        }
    }
}

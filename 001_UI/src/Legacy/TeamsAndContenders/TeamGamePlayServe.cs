/*
 * Base serve behaviour. StartServing puts the ball at the server's right hand with ball movement
 * and the server's colliders switched off, marks the handler as working and calls OnStartServing
 * for subclasses. Touches and trajectory changes are ignored here. A subclass supplies aim and
 * force and calls OnPlayerServed, which decides on a jump serve from the serve time;
 * CalculateHowFast maps an accuracy radius onto the difficulty's time range.
 */
using Core.Attributes;
using Rules;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TeamGamePlayServe : TeamGamePlayBase
    {
        protected ContenderScript ServingContender;

        [field: CoreInject]
        protected override GameRules GameRules { get; }

        #region Controller

        public override void OnEventBallTrajectoryChanged(TeamGamePlayController controller,
            TeamGamePlayTrajectoryChangedInfo info)
        {
        }

        #endregion

        public override bool OnPlayerCollidedWithBall(TeamGamePlayController controller,
            TeamGamePlayPlayerCollisionInfo collisionInfo)
        {
            return false;
        }

        protected override bool IsCorrectCollider(ContenderColliderType colliderType)
        {
            return false;
        }

        public virtual void StartServing(TeamGamePlayController renrozoController, ContenderScript servingContender)
        {
            // No serve starts without a server or after force has already been applied to the
            // ball.
            if (servingContender == null || BallScript.Instance.BallAddedForce)
            {
                return;
            }

            Working = true;

            PrepareBall(BallScript.Instance, servingContender.transform.position, servingContender);
            ServingContender = servingContender;

            OnStartServing(renrozoController, servingContender);
        }

        protected virtual void OnStartServing(TeamGamePlayController controller, ContenderScript servingContender)
        {
        }

        protected virtual CrosshairAccuracyInitData CreateAccuracyInit(bool stopAccuracyOnPositionChanged)
        {
            return new CrosshairAccuracyInitData(PassValues.StartingScale, PassValues.EndingScale,
                PassValues.GetTimeFromMaxToMin(GameRules.DifficultyLevel), stopAccuracyOnPositionChanged, false);
        }

        protected virtual void ThrowUpBall(ContenderScript servingContender)
        {
            if (servingContender != null)
            {
                servingContender.Serve.ThrowUpBall();
            }
        }

        /// <summary>
        /// Jump or standing serve depends on where time falls between the shortest and longest
        /// serve times for the difficulty.
        /// </summary>
        protected virtual void OnPlayerServed(ContenderScript contender, Vector3 position,
            float percentRadius, float time, bool wasForceOverflow, bool ai)
        {
            var withJump = CheckServeWithJump(time,
                PassValues.GetShortestTimeValue(GameRules.DifficultyLevel),
                PassValues.LongestTimeValue(GameRules.DifficultyLevel));

            contender.Serve.ServeToPosition(position, time, withJump, percentRadius, wasForceOverflow, ai);
        }

        protected virtual void PrepareBall(BallScript ball, Vector3 contenderPosition, ContenderScript servingContender)
        {
            servingContender.ContenderColliderActions.IgnoreAll = true;
            var handPosition = servingContender.Skeleton.GetRightHandPosition();
            ball.ResetBallVelocity();
            ball.Pr_CanMove = false;
            // The ball is placed at the hand's x and z, at height 1.
            ball.transform.position = new Vector3(handPosition.x, 1, handPosition.z);
        }

        /// <summary>
        /// A jump serve is chosen when time falls in the faster half of the range. Min 1 and max 2
        /// give a midpoint of 1.5; 1.4 or exactly 1.5 jumps, and 1.6 does not.
        /// </summary>
        protected bool CheckServeWithJump(float time, float minTime, float maxTime)
        {
            var halfDistanse = (maxTime - minTime) / 2;

            if (time > minTime + halfDistanse)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Linear map where radius 0 gives the best time and 1 the worst; best 1.0, worst 2.0 and
        /// radius 0.25 give 1.25.
        /// </summary>
        public override float CalculateHowFast(float percentRadius)
        {
            return (PassValues.WorstTimeValue(GameRules.DifficultyLevel) -
                    PassValues.BestTimeValue(GameRules.DifficultyLevel)) * percentRadius +
                   PassValues.BestTimeValue(GameRules.DifficultyLevel);
        }

        public override void Reset()
        {
            base.Reset();
            ServingContender = null;
        }

    }
}

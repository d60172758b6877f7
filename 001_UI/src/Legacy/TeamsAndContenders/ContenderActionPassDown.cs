/*
 * Makes a contender pass the ball to a target point and keeps multiplayer clients in step.
 * PassToPosition puts the ball just in front of the contender and works out the launch velocity
 * for the target and time. It then builds the touch record and either applies the force locally
 * or, in multiplayer, has the owning client send the force over TCP. In multiplayer the ball moves
 * only when the request comes back as an ActionPassDownForceRequestEvent, which
 * OnActionPassDownForceRequestEvent applies. Init subscribes that handler for multiplayer
 * contenders and BeforeDispose removes it.
 */
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core.InternalCommunication;
using Legacy.TeamsAndContenders;
using Match.InGameEvents;
using Rules;
using Sounds;
using System;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;
using Touches;

namespace Legacy.TeamsAndContenders
{
    public class ContenderActionPassDown : ContenderActionBase
    {
        public void PassToPosition(BallScript ball, Vector3 position, float timeToTarget, bool wasForceOverflow,float percentRadiusAccuracy, TeamPassValues passValues, bool nextPlayerShoudlntGoToBall = false)
        {
            // A contender can't touch the ball twice in a row, and no pass happens while the
            // animation can't start.
            if (Contender == ball.LastContenderTouchedBall || !CanStartAnimation)
            {
                return;
            }

            Contender.Movement.StopMovement();

            Vector3 ballPosition = ball.transform.position;
            // Keeps the ball at least 0.5 above the ground before the throw is computed, so a ball
            // at y 0.2 is lifted to 0.5.
            ballPosition.y = Mathf.Max(0.5f, ballPosition.y);
            // Only x and z are replaced, by a point in front of the contender; the adjusted height
            // is kept.
            ballPosition = CalculateBallNextZPosition(ballPosition);
            ball.transform.position = ballPosition;

            Vector3 passForce = ball.CalculateBestThrowSpeed(position, timeToTarget);

            var touchInfo = new ContenderTouchedBallInfo
            {
                BallVelocity = passForce,
                TouchType = TouchType.Pass,
                ContenderTouched = Contender,
                TargetPosition = position,
                TargetTime = timeToTarget,
                SupposedTarget = position,
                SupposedTargetTime = timeToTarget,
                ShouldNotGoToBall = nextPlayerShoudlntGoToBall,
                PercentAccuracy = percentRadiusAccuracy,
                TimeActionWorstValue = passValues.LongestTimeValue(GameRules.DifficultyLevel),
                PercentPassStrength = ContenderTouchedBallInfo.CalculatePercentOfPassStrength(timeToTarget, passValues, GameRules.DifficultyLevel)
            };

            Contender.UpdateTimeLastAction();

            if (Contender.IsMultiplayer)
            {
                // Both flags are set on every multiplayer client, but only the owner sends the
                // request; the ball itself moves later, in OnActionPassDownForceRequestEvent.
                BallScript.Instance.BallAddedForce = true;
                BallScript.Instance.MultiplayerBallAddedForce = true;

                if (Contender.IsOurContender)
                {
                    OutgoingClientRequestsQueue.EnqueueTcp(new NetworkRequest((byte)NetworkRequestId.ActionPassDownForce, ZeroFormatterSerializer.Serialize(new ActionPassDownForceRequest(passForce, BallScript.Instance.SerializablePosition, timeToTarget, touchInfo, Contender.GetTeamClientIds))));
                }
            }
            else
            {
                ball.ResetBallVelocity();
                ball.AddForce(passForce, timeToTarget);
            }

            // The sound and both touch events are published in every mode, before any networked
            // force arrives.
            Publish(new PlayMatchSoundEvent(SoundType.BallBounceBottom));
            Publish(new ContenderTouchBallPreviousEvent(touchInfo,Contender));
            Publish(new ContenderTouchBallEvent(touchInfo, Contender));
        }

        private void OnActionPassDownForceRequestEvent(object sender, EventArgs arg)
        {
            var result = (ActionPassDownForceRequestEvent)arg;

            // Every pass action gets every such event, so only the one whose contender matches the
            // id acts on it.
            if (Contender.IsTheSame(result.TeamContenderId))
            {
                Contender.UpdateTimeLastAction();
                // When the request came from the other client, its touch info, ball position and
                // force are passed through Revert or RevertWithoutY before use.
                BallScript.Instance.LastContenderTouchInfo = (ContenderTouchedBallInfo)(result.MyRequest? result.TouchInfo : result.TouchInfo.Revert());
                BallScript.Instance.SetPosition(result.MyRequest ? result.BallPosition : result.BallPosition.RevertWithoutY());
                BallScript.Instance.ResetBallVelocity();
                BallScript.Instance.AddForce(result.MyRequest ? result.Force : result.Force.RevertWithoutY(), result.TimeToGetToPosition);
            }
        }

        #region Overrides

        public override void Init(ContenderScript contender)
        {
            base.Init(contender);

            if (contender.IsMultiplayer)
            {
                CoreGameEventsManager.Subscribe<ActionPassDownForceRequestEvent>(OnActionPassDownForceRequestEvent);
            }
        }

        protected override void BeforeDispose()
        {
            base.BeforeDispose();

            if (Contender.IsMultiplayer)
            {
                CoreGameEventsManager.Unsubscribe<ActionPassDownForceRequestEvent>(OnActionPassDownForceRequestEvent);
            }
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// Returns a point 0.2 units along the skeleton's facing direction from the contender, at
        /// the ball's current height. For example, a contender at (1, 0, 4) facing +z with the ball
        /// at y 1.2 gives (1, 1.2, 4.2).
        /// </summary>
        private Vector3 CalculateBallNextZPosition(Vector3 currentBallPosition)
        {
            var forwardForward = Contender.Animation.SkeletonObject.transform.forward;
            var addPosition = Contender.transform.position + (forwardForward.normalized * 0.2f);
            addPosition.y = currentBallPosition.y;

            return addPosition;
        }

        #endregion
    }
}

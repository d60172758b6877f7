/*
 * Carries out a contender's pass and defines the event that echoes a networked pass back.
 * PassToPosition checks eligibility and computes the throw velocity. In single player it pushes
 * the ball at once. In multiplayer the owning client sends a TCP request, and the ball moves only
 * when an ActionPassForceRequestEvent for this contender is handled. That handler mirrors the
 * values when the request came from another client.
 */
using Core;
using Core.Attributes;
using Match.InGameEvents;
using CommonNetworkLayer.Types;
using Sounds;
using UnityEngine;
using Touches;
using VolleyballChampionshipsMultiCommonTypes;
using Core.InternalCommunication;
using ClientNetworkLayer.Logic;

namespace Legacy.TeamsAndContenders
{
	public class ContenderActionPass : ContenderActionBase {
		/// <summary>
		/// Stops any delayed bounce animation scheduled by the pass helpers and returns the
		/// contender to idle.
		/// </summary>
		public void CancelAnimation () {
			Contender.Animation.ForceStopLastDelayedAnimation ();
			Contender.Animation.StartIdleAnimation ();
		}

        public bool PassToPosition(BallScript ball, Vector3 position, float timeToTarget, bool wasForceOverflow, float percentRadiusAccuracy, 
            TeamPassValues passValues, bool nextPlayerShoudlntGoToBall = false, bool turnOffToFarBall = false) {

            // A contender cannot touch the ball twice in a row, and nothing happens before the
            // game is ready. Either case returns false with no side effects.
            if (Contender == ball.LastContenderTouchedBall || !CanStartAnimation)
            {
                return false;
            }

            // The requested target is recorded again in touchInfo as the "supposed" target; here
            // it equals TargetPosition and TargetTime.
            var supposedTargetPosition = position;
            var supposedTargetTime = timeToTarget;

            // Callers pass turnOffToFarBall to skip the distance check.
            if (!turnOffToFarBall && IsBallToFar(ball))
            {
                return false;
            }

            Contender.Movement.StopMovement();
            // This is the velocity the ball needs to reach position in timeToTarget.
            Vector3 bestThrowSpeed = ball.CalculateBestThrowSpeed(position, timeToTarget);

            // The worst action time and the pass-strength percentage both depend on the current
            // difficulty level.
            var touchInfo = new ContenderTouchedBallInfo {
                BallVelocity = bestThrowSpeed,
                TouchType = TouchType.Pass,
                ContenderTouched = Contender,
                TargetPosition = position,
                TargetTime = timeToTarget,
                SupposedTarget = supposedTargetPosition,
                SupposedTargetTime = supposedTargetTime,
                ShouldNotGoToBall = nextPlayerShoudlntGoToBall,
                PercentAccuracy = percentRadiusAccuracy,
                TimeActionWorstValue = passValues.LongestTimeValue(GameRules.DifficultyLevel),
                PercentPassStrength = ContenderTouchedBallInfo.CalculatePercentOfPassStrength(timeToTarget,passValues, GameRules.DifficultyLevel)
            };

            Contender.UpdateTimeLastAction(); 

            // In multiplayer every client sets the ball's force flags, but only the owning client
            // sends the request. The ball itself is not moved here.
            if (Contender.IsMultiplayer) {
                BallScript.Instance.BallAddedForce = true;
                BallScript.Instance.MultiplayerBallAddedForce = true;
                if (Contender.IsOurContender) {
                    // The request carries the velocity, the ball's current position, the time, the
                    // touch info and the team/client ids, serialized with ZeroFormatter.
                    OutgoingClientRequestsQueue.EnqueueTcp(new NetworkRequest((byte)NetworkRequestId.ActionPassForce,
                        ZeroFormatterSerializer.Serialize(new ActionPassForceRequest(
                            bestThrowSpeed,
                            BallScript.Instance.SerializablePosition,
                            timeToTarget,
                            touchInfo,
                            Contender.GetTeamClientIds)
                        )));
                }
            }
            else {
                // The velocity is cleared first, so earlier motion is not added to the new throw.
                ball.ResetBallVelocity();
                ball.AddForce(bestThrowSpeed, timeToTarget);
            }
           
            //Sounds
            Publish(new PlayMatchSoundEvent(SoundType.BallBounceBottom));
            // These events are published in both modes, so in multiplayer they go out before the
            // echoed force is applied.
            Publish(new ContenderTouchBallPreviousEvent(touchInfo, Contender));
            Publish(new ContenderTouchBallEvent(touchInfo, Contender));          
            return true;
        }

        public override void Init(ContenderScript contender)
        {
            base.Init(contender);
            // The subscription exists only in multiplayer, and BeforeDispose unsubscribes under
            // the same condition.
            if (contender.IsMultiplayer)
            {
                CoreGameEventsManager.Subscribe<ActionPassForceRequestEvent>(OnActionPassForceRequestEvent);
            }
        }

        protected override void BeforeDispose()
        {
            base.BeforeDispose();

            if (Contender.IsMultiplayer)
            {
                CoreGameEventsManager.Unsubscribe<ActionPassForceRequestEvent>(OnActionPassForceRequestEvent);
            }
        }

        private void OnActionPassForceRequestEvent(object sender, System.EventArgs arg)
        {
            var ev = arg as ActionPassForceRequestEvent;
            // Every pass component receives each event; only the one whose contender matches the
            // id acts on it.
            if (Contender.IsTheSame(ev.TeamContenderId))
            {
                Contender.UpdateTimeLastAction();
                // The request's own values are used as they are when MyRequest is set; otherwise
                // they pass through Revert or RevertWithoutY first.
                BallScript.Instance.LastContenderTouchInfo = ev.MyRequest ? ev.TouchInfo : ev.TouchInfo.Revert();
                BallScript.Instance.SetPosition(ev.MyRequest ? ev.BallPosition : ev.BallPosition.RevertWithoutY());
                // As in single player, the velocity is cleared before the force is added.
                BallScript.Instance.ResetBallVelocity();
                BallScript.Instance.AddForce(ev.MyRequest ? ev.Force : ev.Force.RevertWithoutY(), ev.TimeToGetToPosition);
            }
        }

		private bool IsBallToFar (BallScript ball) {
			Vector3 ballPos = ball.transform.position;
			Vector3 contenderPos = this.Contender.transform.position;
			// Only the ball's height is zeroed. For example, a ball at (0.5, 2, 0.4) and a
			// contender at the origin are 0.64 apart, which counts as in reach.
			ballPos.y = 0;
			return Vector3.Distance (ballPos, contenderPos) > 0.65f;
		}
	}

    /// <summary>
    /// Event raised for a networked pass request, handled by OnActionPassForceRequestEvent; it has
    /// the same fields as the pass-down event.
    /// </summary>
    public class ActionPassForceRequestEvent : CoreGameEvent
    {
        public Vector3 Force { get; }
        public Vector3 BallPosition { get; }
        public float TimeToGetToPosition { get; }
        public bool MyRequest { get; }
        public ContenderTouchBallInfoData TouchInfo { get; }
        public SerializableVector2Int TeamContenderId { get; }

        public ActionPassForceRequestEvent(Vector3 force, Vector3 ballPosition, float timeToGetToPosition, bool myRequest, ContenderTouchBallInfoData touchInfo, SerializableVector2Int teamContenderId)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            MyRequest = myRequest;
            TouchInfo = touchInfo;
            TeamContenderId = teamContenderId;
        }
    }
}

/*
 * Handles a contender's trick shot. PrepareForStrikeOnPosition walks the contender to the target
 * and starts a delayed animation lerp, and that lerp's progress sets IsAnimationReady.
 * TrickToPosition then aims the ball at a point on the net line, chosen from the contender's
 * position and the requested target. The throw's height and speed grow with the distance that
 * remains beyond that point. In multiplayer the throw is sent as a TCP request, and
 * OnActionStrikeUpForceRequestEvent applies it, mirroring values that come from the other client.
 */
using System;
using CommonNetworkLayer.Types;
using Core;
using Core.InternalCommunication;
using Firebase;
using Match;
using Match.InGameEvents;
using Sounds;
using Touches;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    public class ActionStrikeUpForceRequestEvent : CoreGameEvent
    {
        public UnityEngine.Vector3 Force { get; }
        public UnityEngine.Vector3 BallPosition { get; }
        public float TimeToGetToPosition { get; }
        public bool MyRequest { get; }
        public ContenderTouchBallInfoData TouchInfo { get; }
        public SerializableVector2Int TeamContenderId { get; }

        public ActionStrikeUpForceRequestEvent(UnityEngine.Vector3 force, UnityEngine.Vector3 ballPosition,
            float timeToGetToPosition, bool myRequest, ContenderTouchBallInfoData touchInfo,
            SerializableVector2Int teamContenderId)
        {
            Force = force;
            BallPosition = ballPosition;
            TimeToGetToPosition = timeToGetToPosition;
            MyRequest = myRequest;
            TouchInfo = touchInfo;
            TeamContenderId = teamContenderId;
        }
    }

    public class ContenderActionStrikeUp : ContenderActionBase
    {
        /// <summary>
        /// Set by the lerp once the animation passes its threshold, and cleared by each new
        /// preparation; TrickToPosition refuses while it is false.
        /// </summary>
        protected bool IsAnimationReady;
        private LerpUtils.LerpScript _strikeAnimLerp;
        public float BallTimeToEndPos { get; set; }

        protected override void OnAwake()
        {
            base.OnAwake();
            _strikeAnimLerp = new LerpUtils.LerpScript(false, false, OnLerpValueChanged, OnLerpStateChanged);
        }

        /// <summary>
        /// Same flow as the strike handler: the matching contender applies the touch info, ball
        /// position and force, mirrored with y kept unless MyRequest. Unlike that handler, it does
        /// not mark the event Consumed.
        /// </summary>
        private void OnActionStrikeUpForceRequestEvent(object sender, EventArgs arg)
        {
            var typedArgs = arg as ActionStrikeUpForceRequestEvent;
            if (!Contender.IsTheSame(typedArgs.TeamContenderId))
                return;

            Contender.UpdateTimeLastAction();

            BallScript.Instance.LastContenderTouchInfo =
                typedArgs.MyRequest ? typedArgs.TouchInfo : typedArgs.TouchInfo.Revert();
            BallScript.Instance.SetPosition(typedArgs.MyRequest
                ? typedArgs.BallPosition
                : typedArgs.BallPosition.RevertWithoutY());
            BallScript.Instance.AddForce(
                typedArgs.MyRequest ? typedArgs.Force : typedArgs.Force.RevertWithoutY(),
                typedArgs.TimeToGetToPosition);
        }

        public override void Init(ContenderScript contender)
        {
            base.Init(contender);
            // Subscribed only in multiplayer, which matches the guarded unsubscribe in
            // BeforeDispose.
            if (contender.IsMultiplayer)
                CoreGameEventsManager.Subscribe<ActionStrikeUpForceRequestEvent>(OnActionStrikeUpForceRequestEvent);
        }

        protected override void BeforeDispose()
        {
            base.BeforeDispose();
            if (Contender.IsMultiplayer)
                CoreGameEventsManager.Unsubscribe<ActionStrikeUpForceRequestEvent>(OnActionStrikeUpForceRequestEvent);
        }

        public bool TrickToPosition(
            BallScript ball,
            Vector3 position,
            float timeToTarget,
            bool wasForceOverflow,
            float percentRadiusAccuracy,
            TeamPassValues passValues,
            bool nextPlayerShoudlntGoToBall = false,
            bool turnOffToFarBall = false)
        {
            // Rejected before the animation is ready, when this contender touched the ball last,
            // or when no animation can start.
            if (!IsAnimationReady || Contender == ball.LastContenderTouchedBall || !CanStartAnimation)
                return false;

            Contender.Movement.StopMovement();

            // Aim point: the line from the flattened contender position toward the target is
            // followed up to where it crosses z = 0 (MoveTowardsNet). Vector3.MoveTowards does not
            // overshoot, so a target closer than that crossing is used as it is. The distance
            // still left to the target sets the height and speed.
            var flatContenderPosition = new Vector3(Contender.transform.position.x, 0.0f, Contender.transform.position.z);
            var flatFrontPoint = MoveTowardsNet(flatContenderPosition, position);
            var distToMaxForward = Vector3.Distance(flatContenderPosition, flatFrontPoint);
            var answerPoint = Vector3.MoveTowards(flatContenderPosition, position, distToMaxForward);
            var flatAnswerPoint = new Vector3(answerPoint.x, 0.0f, answerPoint.z);
            var distToAnswerPoint = Vector3.Distance(flatAnswerPoint, position);

            // Example: a remaining distance of 5.0 gives height 0.06999 * 5 + 2.37, about 2.72,
            // and speed 1.25 * 5 + 3.75 = 10.
            var height = GetPositionOverTheNetFromDistance(distToAnswerPoint);
            var speed = GetSpeedFromDistance(distToAnswerPoint);

            answerPoint.Set(answerPoint.x, height, answerPoint.z);
            // The caller's timeToTarget is replaced here by a time derived from the chosen speed.
            timeToTarget = flatContenderPosition.CalculateTimeForSpeed(answerPoint, speed);

            var throwSpeed = ball.CalculateBestThrowSpeed(answerPoint, timeToTarget);
            var touchBallInfo = new ContenderTouchedBallInfo
            {
                BallVelocity = throwSpeed,
                TouchType = TouchType.Strike,
                IsTrickyStrike = true,
                ContenderTouched = Contender,
                TargetPosition = answerPoint,
                TargetTime = timeToTarget,
                SupposedTarget = answerPoint,
                SupposedTargetTime = timeToTarget,
                ShouldNotGoToBall = nextPlayerShoudlntGoToBall,
                PercentAccuracy = percentRadiusAccuracy,
                TimeActionWorstValue = passValues.LongestTimeValue(GameRules.DifficultyLevel),
                PercentPassStrength = ContenderTouchedBallInfo.CalculatePercentOfPassStrength(timeToTarget, passValues,
                    GameRules.DifficultyLevel)
            };
            Contender.UpdateTimeLastAction();
            ball.ResetBallVelocity();

            // As in the strike, every client flags the ball and only our contender sends the
            // request; no AddForce happens here in multiplayer.
            if (Contender.IsMultiplayer)
            {
                BallScript.Instance.BallAddedForce = true;
                BallScript.Instance.MultiplayerBallAddedForce = true;
                if (Contender.IsOurContender)
                    OutgoingClientRequestsQueue.EnqueueTcp(new NetworkRequest((byte) NetworkRequestId.ActionStrikeUpForce,
                        ZeroFormatterSerializer.Serialize(new ActionStrikeUpForceRequest(
                            throwSpeed,
                            BallScript.Instance.SerializablePosition, timeToTarget, touchBallInfo,
                            Contender.GetTeamClientIds))));
            }
            else
            {
                ball.AddForce(throwSpeed, timeToTarget);
            }

            this.Publish(new PlayMatchSoundEvent(SoundType.BallBounceTop));
            this.Publish(new ContenderTouchBallPreviousEvent(touchBallInfo, Contender));
            this.Publish(new ContenderTouchBallEvent(touchBallInfo, Contender));

            // A trick from the second line also publishes ContenderTrickMadeFromSecondLineEvent,
            // passed to InvokeWithDelayCoroutine with a delay of 0.25.
            var isContenderFromSecondLine =
                Contender.TeamScript.Positions.CurrentPositionSet.IsPlayerFromSecondLine(Contender);
            
            if (isContenderFromSecondLine)
                StartCoroutine(InvokeWithDelayCoroutine(() =>
                        this.Publish(new ContenderTrickMadeFromSecondLineEvent(Contender)),
                    0.25f));
            return true;
        }

        private float GetPositionOverTheNetFromDistance(float distance)
        {
            // Linear in distance: 2.37 at 0 and about 3.00 at 9.
            return 0.06999f * distance + 2.37f;
        }

        private float GetSpeedFromDistance(float distance)
        {
            // Clamped to 5..15, and the linear part meets both limits exactly (1 gives 5, 9 gives
            // 15), so the speed has no jumps.
            if (distance < 1.0f)
                return 5.0f;
            if (distance > 9.0f)
                return 15.0f;
            return 1.25f * distance + 3.75f;
        }

        /// <summary>
        /// Returns the point where the line through both points meets z = 0. When x is equal the
        /// line runs straight along z, and it meets z = 0 at the start's x.
        /// </summary>
        private Vector3 MoveTowardsNet(Vector3 startingPosition, Vector3 endingPosition)
        {
            if (Mathf.Approximately(startingPosition.x, endingPosition.x))
                return new Vector3(startingPosition.x, 0.0f, 0.0f);

            float slope = (endingPosition.z - startingPosition.z) / (endingPosition.x - startingPosition.x);
            // Example: start (2, 0, -3) and end (4, 0, 3) give slope 3 and x = -(-3 - 6) / 3 = 3,
            // so the result is (3, 0, 0).
            return new Vector3(-(startingPosition.z - slope * startingPosition.x) / slope, 0.0f, 0.0f);
        }

        private void FixedUpdate()
        {
            _strikeAnimLerp.OnUpdateFunctionCalled();
        }

        /// <summary>
        /// Estimated time until the trick: the horizontal trip (the target takes the contender's
        /// own height) or TimeStrike, whichever is larger. A trip of 0.4 with TimeStrike 0.8 gives
        /// 0.8.
        /// </summary>
        public float GetTimeForStrikeOnPosition(Vector3 vrpTarget)
        {
            var target = new Vector3(vrpTarget.x, Contender.transform.position.y, vrpTarget.z);
            float timeJump = TimeStrike;
            var playerSpeed = Contender.Movement.GetPlayerMovementSpeedDependOfType(ContenderMovementType.Normal);
            var timeBeforeStrike = Mathf.Max(
                Contender.Movement.CalculateTimePlayerNeedToGetToPosition(Contender.transform.position, target,
                    playerSpeed), timeJump);
            return timeBeforeStrike;
        }

        public void PrepareForStrikeOnPosition(Vector3 target, float timeToTarget, bool isPlayerFromSecondLine)
        {
            // Cleared first, so that no trick can fire until the new animation reaches its
            // threshold.
            IsAnimationReady = false;
            var targetVec2 = target;
            this.Publish(new TeamStrikerSelectedEvent(new TeamStrikeSelectedInfo(Contender, target, 1.0f)));
            // The animation starts TimeTrick before the ball arrives, never with a negative delay:
            // 1.5 - 0.6 gives 0.9, while 0.4 - 0.6 becomes 0.
            var timeToStartRun = timeToTarget - TimeTrick;
            timeToStartRun = Mathf.Max(timeToStartRun, 0.0f);

            // Set before the next event, whose ContenderActionStrikeInfo reads BallTimeToEndPos.
            BallTimeToEndPos = timeToTarget;
            this.Publish(new ContenderPreparingForStrikeEvent(target,
                new ContenderActionStrikeInfo(this, isPlayerFromSecondLine)));

            // Walking starts at once; the animation lerp waits out the delay and then runs for the
            // length of the Trick animation.
            Contender.Movement.MoveContenderToPosition(targetVec2, ContenderMovementType.Normal);

            var strikeAnimTime = Contender.Animation.GetAnimationTime(ContenderAnimationType.Trick);
            _strikeAnimLerp.StartLerpDelayed(timeToStartRun, strikeAnimTime);
        }

        private void OnLerpStateChanged(LerpUtils.LerpScript lerp, bool forward, bool started)
        {
            if (lerp == _strikeAnimLerp)
            {
                if (started)
                {
                    // Movement stays locked while the animation plays. The end of the lerp unlocks
                    // movement and the look lock set in OnLerpValueChanged, and then turns the
                    // contender to the ball.
                    Contender.Movement.CantMove = true;
                    Contender.Animation.StartTrickAnimation();
                }
                else
                {
                    Contender.Movement.CantMove = false;
                    Contender.Animation.SetLookLocked(false);
                    Contender.Animation.LookAtBall(true);
                }
            }
        }

        private void OnLerpValueChanged(LerpUtils.LerpScript strike, bool forward, float time)
        {
            // The threshold is TimeTrick - 0.35, floored at 0: TimeTrick 0.6 gives 0.25, and 0.3
            // gives 0. Once it is passed, the trick may be played, and the look stays locked until
            // the lerp ends.
            if (strike == _strikeAnimLerp && time >
                Mathf.Max(0.0f, TimeTrick - 0.35f))
            {
                IsAnimationReady = true;
                Contender.Animation.SetLookLocked(true);
            }
        }
    }
}

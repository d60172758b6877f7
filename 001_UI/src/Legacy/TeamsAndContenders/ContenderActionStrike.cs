/*
 * Runs a contender's spike. A preparation step works out a run-up start, a take-off point and a
 * landing point around the ball's expected spot. Four chained lerps then move the contender
 * through the approach, an optional wait and run-up, the jump and the landing, and each lerp's end
 * callback starts the next one. The lerps share one start-position field and the precomputed
 * points, and a hit-window flag set during the jump decides whether StrikeToPosition may launch
 * the ball. In multiplayer only a contender with IsOurContender starts a strike and sends TCP
 * requests. The handlers for received requests mirror positions from the other client and, for the
 * strike, add the ball force.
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
using Unity.Mathematics;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    public class ContenderActionStrike : ContenderActionBase
    {
        /// <summary>
        /// One lerp per phase: to the run-up start, the delayed run to the take-off point, the
        /// jump, and the landing. All four share OnLerpValueChanged and OnLerpStateChanged, which
        /// tell them apart by reference.
        /// </summary>
        private LerpUtils.LerpScript _moveToStartRunLerp;
        private LerpUtils.LerpScript _moveToJumpPositionLerp;
        private LerpUtils.LerpScript _jumpLerp;
        private LerpUtils.LerpScript _landLerp;

        /// <summary>
        /// The ball target shifted to where the right hand meets it; the jump lerp moves the
        /// contender toward its x and z.
        /// </summary>
        private Vector3 _targetBallPosition;
        private float _timeFromStartToJumpPosition;
        /// <summary>
        /// Wait inserted before the run-up so that the jump ends when the ball arrives; it is 0
        /// when the contender is already late.
        /// </summary>
        private float _delayRunToJumpPosition;
        /// <summary>
        /// Captured again when each lerp starts, so every phase interpolates from where the
        /// contender really stands rather than from the previous phase's planned end point.
        /// </summary>
        private Vector3 _lerpStartPosition;

        /// <summary>
        /// Take-off, landing and run-up points, all with y set to 0; they are computed together in
        /// PrepareForStrikeOnPositionInternal and read by the lerp callbacks.
        /// </summary>
        private Vector3 _preparedJumpPosition;
        private Vector3 _jumpLandingPosition;
        private Vector3 _startRunPosition;

        /// <summary>
        /// Hit window: set once the jump lerp passes 0.75, and cleared once the landing lerp passes
        /// 0.5, when a new preparation starts, or when play stops; StrikeToPosition refuses while
        /// it is false.
        /// </summary>
        private bool _canStrike;

        /// <summary>
        /// Ball flight time from the latest preparation; it is copied into
        /// ContenderActionStrikeInfo when the preparing event is published.
        /// </summary>
        public float BallTimeToEndPosition { get; private set; }

        public bool Imitate { get; private set; }

        public bool Swipe { get; private set; }

        protected override void OnAwake()
        {
            base.OnAwake();
            _moveToStartRunLerp = new LerpUtils.LerpScript(false, false, OnLerpValueChanged, OnLerpStateChanged);
            _moveToJumpPositionLerp = new LerpUtils.LerpScript(false, false, OnLerpValueChanged, OnLerpStateChanged);
            _jumpLerp = new LerpUtils.LerpScript(false, false, OnLerpValueChanged, OnLerpStateChanged);
            _landLerp = new LerpUtils.LerpScript(false, false, OnLerpValueChanged, OnLerpStateChanged);
        }

        /// <summary>
        /// Applies a strike received over the network, but only for the contender matching
        /// TeamContenderId. When MyRequest is false, the touch info, ball position and force are
        /// mirrored with y kept, which maps the other client's side of the court onto this one.
        /// ForceStrikeToPos adds no force in multiplayer, so the ball is launched here.
        /// </summary>
        private void OnActionStrikeForceRequestEvent(object sender, EventArgs arg)
        {
            var typedArgs = arg as ActionStrikeForceRequestEvent;
            if (!Contender.IsTheSame(typedArgs.TeamContenderId))
                return;

            typedArgs.Consumed = true;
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

        /// <summary>
        /// Received strike preparation. The target is mirrored unless the request came from this
        /// client; a request from this client was already prepared locally when it was sent.
        /// </summary>
        private void OnPrepareForStrikeOnPositionRequestEvent(object sender, EventArgs arg)
        {
            var typedArgs = arg as PrepareForStrikeOnPositionRequestEvent;
            if (!Contender.IsTheSame(typedArgs.Request.TeamContenderIds))
                return;

            // The ball flag is set for every matching request, this client's own included, before
            // the early return below.
            BallScript.Instance.MultiplayerBallAddedForce = true;
            typedArgs.Consumed = true;
            // Handling an own request again would restart the lerp chain in the middle of the
            // approach.
            if (typedArgs.MyRequest)
                return;

            PrepareForStrikeOnPositionInternal(
                typedArgs.MyRequest
                    ? typedArgs.Request.Target.ToVector()
                    : typedArgs.Request.Target.ToRevertVectorWithoutY(),
                typedArgs.Request.TimeToTarget,
                BallScript.Instance,
                typedArgs.Request.Imitate,
                typedArgs.Request.Swipe);
        }


        public override void Init(ContenderScript contender)
        {
            base.Init(contender);
            // The network handlers exist only in multiplayer; BeforeDispose removes them under the
            // same IsMultiplayer test, so subscribe and unsubscribe stay paired.
            if (contender.IsMultiplayer)
            {
                CoreGameEventsManager.Subscribe<ActionStrikeForceRequestEvent>(OnActionStrikeForceRequestEvent);
                CoreGameEventsManager.Subscribe<PrepareForStrikeOnPositionRequestEvent>(
                    OnPrepareForStrikeOnPositionRequestEvent);
            }
        }

        protected override void BeforeDispose()
        {
            base.BeforeDispose();
            if (Contender.IsMultiplayer)
            {
                CoreGameEventsManager.Unsubscribe<ActionStrikeForceRequestEvent>(OnActionStrikeForceRequestEvent);
                CoreGameEventsManager.Unsubscribe<PrepareForStrikeOnPositionRequestEvent>(
                    OnPrepareForStrikeOnPositionRequestEvent);
            }
        }


        private void FixedUpdate()
        {
            // The ?. skips any lerp that OnAwake has not created yet.
            _moveToStartRunLerp?.OnUpdateFunctionCalled();
            _moveToJumpPositionLerp?.OnUpdateFunctionCalled();
            _jumpLerp?.OnUpdateFunctionCalled();
            _landLerp?.OnUpdateFunctionCalled();
        }

        /// <summary>
        /// Estimates the approach with the same geometry as PrepareForStrikeOnPositionInternal: the
        /// trip to the run-up start, plus the run-up, plus the jump (TimeStrike). It leaves out the
        /// waiting delay and the landing.
        /// </summary>
        public float GetTimeSequenceForStrikeOnPosition(Vector3 target, float timeToTarget)
        {
            var transformedTarget = GetTransformedPlayerRightHandPosition(target);
            var preparedJumpPosition = GetPositionInFrontOfNetInDistance(transformedTarget, 1.0f);
            var startRunPosition = GetPositionInFrontOfNetInDistance(preparedJumpPosition, 0.5f);

            float timeJump = TimeStrike;
            var playerSpeed = Contender.Movement.GetPlayerMovementSpeedDependOfType(ContenderMovementType.Normal);
            var timeFromStartToJumpPosition =
                Contender.Movement.CalculateTimePlayerNeedToGetToPosition(startRunPosition, preparedJumpPosition,
                    playerSpeed);

            var timeToStartRun =
                Contender.Movement.CalculateTimePlayerNeedToGetToPosition(Contender.transform.position, startRunPosition,
                    playerSpeed);

            return timeToStartRun + timeFromStartToJumpPosition + timeJump;
        }

        public void PrepareForStrikeOnPosition(
            Vector3 target,
            float timeToTarget,
            BallScript ball, bool imitate = false, bool swipe = false)
        {
            // Single player: prepare locally and send nothing.
            if (!Contender.IsMultiplayer)
            {
                PrepareForStrikeOnPositionInternal(target, timeToTarget, ball, imitate, swipe);
                return;
            }

            // In multiplayer only our own contender starts a strike from here; the others are
            // driven by PrepareForStrikeOnPositionRequestEvent.
            if (!Contender.IsOurContender)
                return;

            PrepareForStrikeOnPositionInternal(target, timeToTarget, ball, imitate, swipe);
            // Local preparation runs first and then the request is queued; the target is sent
            // unmirrored, and receivers mirror it.
            PrepareForStrikeOnPositionInternalMultiplayer(target, timeToTarget, imitate, swipe);
        }

        private void PrepareForStrikeOnPositionInternalMultiplayer(Vector3 target, float timeToTarget,
            bool imitate = false, bool swipe = false)
        {
            OutgoingClientRequestsQueue.EnqueueTcp(new NetworkRequest((byte) NetworkRequestId.PrepareForStrikeOnPosition,
                ZeroFormatterSerializer.Serialize(new PrepareForStrikeOnPositionRequest(0,
                    Contender.GetTeamClientIds, target.ToSerializable(), timeToTarget,
                    imitate,
                    swipe))));
        }

        public void PrepareForStrikeOnPositionInternal(
            Vector3 target,
            float timeToTarget,
            BallScript ball,
            bool imitate = false,
            bool swipe = false)
        {
            Imitate = imitate;
            Swipe = swipe;

            // Targets more than 4.5 from z = 0 on either side, or a libero, get a top pass
            // instead. For example, z = -5.2 gives |z| = 5.2 > 4.5. Imitate and Swipe are already
            // set above, even on this path.
            if (Mathf.Abs(target.z) > 4.5f || Contender.ContenderInfo.Info.Position ==
                global::TeamsAndContenders.Single.ContenderPositionName.LIBERO)
            {
                Contender.Movement.StopMovement();
                Contender.Movement.MoveContenderToPosition(target, ContenderMovementType.Normal);
                PrepareForPassTopOnPosition(target, timeToTarget);
                return;
            }

            // Closes any hit window left over from an earlier strike before the new approach
            // begins.
            _canStrike = false;
            Contender.Movement.StopMovement();

            _targetBallPosition = GetTransformedPlayerRightHandPosition(target);

            // This must be set before the event below, because the ContenderActionStrikeInfo built
            // from this reads BallTimeToEndPosition.
            BallTimeToEndPosition = timeToTarget;
            this.Publish(new ContenderPreparingForStrikeEvent(target, new ContenderActionStrikeInfo(this)));

            // The take-off point is offset 1.0 from the hand target along +z for the upper team or
            // -z otherwise, and the run-up start is a further 0.5 the same way. The landing point
            // is derived from these two points with distance -1.0.
            _preparedJumpPosition = GetPositionInFrontOfNetInDistance(_targetBallPosition, 1.0f);
            _jumpLandingPosition = GetLandingPosition(_preparedJumpPosition, _targetBallPosition, -1.0f);
            _startRunPosition = GetPositionInFrontOfNetInDistance(_preparedJumpPosition, 0.5f);

            // Timing example: ball time 3.0, TimeStrike 0.8, run-up 0.4 and 1.0 to reach the
            // run-up start. This gives timeBeforeStrike 2.2, timeForMove 1.8 and a delay of 0.8.
            // The contender arrives at 1.0, waits 0.8, runs until 2.2 and finishes the jump at
            // 3.0. If reaching the start took 2.0, the delay would be 0 and the jump would end
            // after the ball arrives.
            float timeJump = TimeStrike;
            var timeBeforeStrike = BallTimeToEndPosition - timeJump;
            var playerSpeed = Contender.Movement.GetPlayerMovementSpeedDependOfType(ContenderMovementType.Normal);
            _timeFromStartToJumpPosition =
                Contender.Movement.CalculateTimePlayerNeedToGetToPosition(_startRunPosition, _preparedJumpPosition,
                    playerSpeed);

            var timeToStartRun =
                Contender.Movement.CalculateTimePlayerNeedToGetToPosition(Contender.transform.position, _startRunPosition,
                    playerSpeed);
            var timeForMove = timeBeforeStrike - _timeFromStartToJumpPosition;
            if (timeToStartRun < timeForMove)
            {
                _delayRunToJumpPosition = timeForMove - timeToStartRun;
            }
            else
                _delayRunToJumpPosition = 0.0f;

            // Start position for the first lerp; its started callback captures it again.
            _lerpStartPosition = Contender.transform.position;
            _moveToStartRunLerp.StartLerp(timeToStartRun);
        }

        private void OnLerpStateChanged(LerpUtils.LerpScript lerp, bool forward, bool started)
        {
            // When play has stopped, the chain halts here: no next lerp is started, the hit window
            // closes and movement is unlocked.
            if (!GameRules.IsGamePlaying)
            {
                _canStrike = false;
                Contender.Movement.CantMove = false;
                return;
            }

            if (lerp == _moveToStartRunLerp)
            {
                if (started)
                {
                    _lerpStartPosition = Contender.transform.position;
                    // Locks normal movement for the whole chain; only the end of the landing lerp
                    // or a stopped game unlocks it.
                    Contender.Movement.CantMove = true;
                    Contender.Animation.StartRunAnimation();
                }
                else
                {
                    Contender.Animation.StartIdleAnimation();
                    // Idle during the wait; the run-up starts after _delayRunToJumpPosition and
                    // lasts _timeFromStartToJumpPosition.
                    _moveToJumpPositionLerp.StartLerpDelayed(_delayRunToJumpPosition, _timeFromStartToJumpPosition);
                }
            }
            else if (lerp == _moveToJumpPositionLerp)
            {
                if (started)
                {
                    _lerpStartPosition = Contender.transform.position;
                    Contender.Animation.StartRunAnimation();
                }
                else
                {
                    _jumpLerp.StartLerp(TimeStrike);
                }
            }
            else if (lerp == _jumpLerp)
            {
                if (started)
                {
                    _lerpStartPosition = Contender.transform.position;
                    Contender.Animation.StartAttackWithJumpAnimation();
                }
                else
                {
                    // The landing takes whatever remains of the AttackJump animation after the
                    // TimeStrike jump; for example, 1.3 - 0.8 = 0.5.
                    _landLerp.StartLerp(Contender.Animation.GetAnimationTime(ContenderAnimationType.AttackJump) -
                                        TimeStrike);
                }
            }
            else if (lerp == _landLerp)
            {
                if (started)
                {
                    _lerpStartPosition = Contender.transform.position;
                }
                else
                {
                    Contender.Movement.CantMove = false;
                }
            }
        }

        private void OnLerpValueChanged(LerpUtils.LerpScript lerp, bool forward, float time)
        {
            if (!GameRules.IsGamePlaying)
            {
                Contender.Movement.CantMove = false;
                return;
            }

            if (lerp == _moveToStartRunLerp)
            {
                // time is passed to Vector3.Lerp as its fraction, which Vector3.Lerp clamps to
                // 0..1.
                Contender.transform.position = Vector3.Lerp(_lerpStartPosition, _startRunPosition, time);
            }
            else if (lerp == _moveToJumpPositionLerp)
            {
                Contender.transform.position = Vector3.Lerp(_lerpStartPosition, _preparedJumpPosition, time);
            }
            else if (lerp == _jumpLerp)
            {
                var jumpPosition = Vector3.Lerp(_lerpStartPosition, _targetBallPosition, time);
                // Height is zeroed, so the transform only travels horizontally toward the hand
                // target.
                jumpPosition.y = 0.0f;
                Contender.transform.position = jumpPosition;
                // The hit window opens for the last quarter of the jump and, with the landing
                // check below, stays open through the first half of the landing.
                if (time > 0.75f)
                {
                    _canStrike = true;
                }
            }
            else
            {
                //for lerp landLerp
                Contender.transform.position = Vector3.Lerp(_lerpStartPosition, _jumpLandingPosition, time);
                if (time > 0.5f)
                {
                    _canStrike = false;
                }
            }

            // Every step keeps the contender facing forward while play continues.
            Contender.Animation.LookForward();
        }

        /// <summary>
        /// Drops the height, then passes +z (upper team) or -z (lower team) with the distance to
        /// MoveVectorInDirection.
        /// </summary>
        private Vector3 GetPositionInFrontOfNetInDistance(Vector3 targetBallPosition, float distance)
        {
            var ballPositionWithoutHeight = new Vector3(targetBallPosition.x, 0.0f, targetBallPosition.z);
            return Contender.TeamScript.IsTeamUp
                ? ballPositionWithoutHeight.MoveVectorInDirection(Vector3.forward, distance)
                : ballPositionWithoutHeight.MoveVectorInDirection(Vector3.back, distance);
        }

        /// <summary>
        /// Moves from the hand target along the flattened direction toward the take-off point by
        /// distance; the caller's -1.0 points the other way. The result is then kept off the net.
        /// For the upper team, a z below 0.2 becomes max(0.2, target z); for the lower team, a z
        /// above -0.2 becomes min(-0.2, target z). Example for the upper team: newPos.z 0.05 with
        /// target z 0.9 gives 0.9, and with target z 0.1 gives 0.2.
        /// </summary>
        private Vector3 GetLandingPosition(Vector3 jumpPreparePosition, Vector3 targetBallPosition, float distance)
        {
            var moveDirection = jumpPreparePosition - targetBallPosition;
            moveDirection.Normalize();
            moveDirection.y = 0.0f;
            var newPos = targetBallPosition.MoveVectorInDirection(moveDirection, distance);
            if (Contender.TeamScript.IsTeamUp)
            {
                if (newPos.z < 0.2f)
                {
                    newPos.z = Mathf.Max(0.2f, targetBallPosition.z);
                }
            }
            else
            {
                if (newPos.z > -0.2f)
                {
                    newPos.z = Mathf.Min(-0.2f, targetBallPosition.z);
                }
            }

            newPos.y = 0.0f;
            return newPos;
        }

        /// <summary>
        /// Shifts the point by 0.75 in z and 0.5 in x, positively for the upper team and negatively
        /// otherwise, and leaves the height unchanged. Example for the upper team: (2, 3, 1)
        /// becomes (2.5, 3, 1.75).
        /// </summary>
        private Vector3 GetTransformedPlayerRightHandPosition(Vector3 contenderSupposedPosition)
        {
            if (Contender.TeamScript.IsTeamUp)
            {
                contenderSupposedPosition.z += 0.75f;
                contenderSupposedPosition.x += 0.5f;
            }
            else
            {
                contenderSupposedPosition.z -= 0.75f;
                contenderSupposedPosition.x -= 0.5f;
            }

            return contenderSupposedPosition;
        }

        public bool StrikeToPosition(BallScript ball, Vector3 position, float percentRadiusAccuracy,
            float timeToTarget,
            bool wasForceOverflow, TeamPassValues passValues)
        {
            // Rejected when this contender touched the ball last, when outside the hit window, or
            // when no animation can start; false means the ball was not touched.
            if (Contender == ball.LastContenderTouchedBall || !_canStrike || !CanStartAnimation)
                return false;
            Contender.Movement.StopMovement();
            return ForceStrikeToPos(ball, position, percentRadiusAccuracy, timeToTarget, wasForceOverflow,
                passValues);
        }

        private bool ForceStrikeToPos(
            BallScript ball,
            Vector3 position,
            float percentRadiusAccuracy,
            float timeToTarget,
            bool wasForceOverflow,
            TeamPassValues passValues)
        {
            if (!CanStartAnimation)
                return false;


            // The velocity is cleared and the ball raised to at least 3.1 before the throw is
            // computed from its position: y 2.8 becomes 3.1, while y 3.4 stays.
            ball.ResetBallVelocity();
            var ballPosition = ball.transform.position;
            if (ballPosition.y < 3.1f)
                ballPosition.y = 3.1f;
            ball.transform.position = ballPosition;

            var throwSpeed = ball.CalculateBestThrowSpeed(position, timeToTarget);
            var touchBallInfo = new ContenderTouchedBallInfo
            {
                BallVelocity = throwSpeed,
                TouchType = TouchType.Strike,
                ContenderTouched = Contender,
                TargetPosition = position,
                TargetTime = timeToTarget,
                WasForceOverflow = wasForceOverflow,
                SupposedTarget = position,
                SupposedTargetTime = timeToTarget,
                PercentAccuracy = percentRadiusAccuracy,
                TimeActionWorstValue = passValues.LongestTimeValue(GameRules.DifficultyLevel)
            };
            // Computed after the initializer, from the same timeToTarget and difficulty that were
            // used for TimeActionWorstValue.
            touchBallInfo.PercentPassStrength = ContenderTouchedBallInfo.CalculatePercentOfPassStrength(timeToTarget,
                passValues, GameRules.DifficultyLevel);

            Contender.UpdateTimeLastAction();

            // Every client flags the ball, but only our contender sends the request. No AddForce
            // happens on this path; OnActionStrikeForceRequestEvent adds the force when a matching
            // request arrives.
            if (Contender.IsMultiplayer)
            {
                BallScript.Instance.BallAddedForce = true;
                BallScript.Instance.MultiplayerBallAddedForce = true;
                if (Contender.IsOurContender)
                    OutgoingClientRequestsQueue.EnqueueTcp(new NetworkRequest((byte) NetworkRequestId.ActionStrikeForce,
                        ZeroFormatterSerializer.Serialize(new ActionStrikeForceRequest(
                            throwSpeed,
                            BallScript.Instance.SerializablePosition,
                            timeToTarget,
                            touchBallInfo, Contender.GetTeamClientIds))));
            }
            else
            {
                ball.AddForce(throwSpeed, timeToTarget);
            }


            // The sound and both touch events fire in single player and multiplayer alike, with
            // ContenderTouchBallPreviousEvent before ContenderTouchBallEvent.
            this.Publish(new PlayMatchSoundEvent(SoundType.Attack));
            this.Publish(new ContenderTouchBallPreviousEvent(touchBallInfo, Contender));
            this.Publish(new ContenderTouchBallEvent(touchBallInfo, Contender));
            return true;
        }
    }
}

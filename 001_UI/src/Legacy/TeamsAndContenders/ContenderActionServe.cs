/*
 * Runs a contender's serve: it tosses the ball, moves the server, starts the strike animation and
 * launches the ball toward a target. A jump serve runs two LerpScripts driven from Update, one
 * moving the ball up and along z and one moving the contender. The ball lerp's callbacks start the
 * strike animation near the top of the toss and call StartServe once the lerp stops. A standing
 * serve instead starts a delayed animation and uses a coroutine to call StartServe. In multiplayer
 * the owning client streams contender positions over UDP and the serve force over TCP, and the
 * force is applied when the echoed event arrives.
 */
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.Collections;
using Core.InternalCommunication;
using Legacy.TeamsAndContenders;
using LerpUtils;
using Match.InGameEvents;
using Rules;
using Sounds;
using System;
using System.Collections;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;
using Touches;

namespace Legacy.TeamsAndContenders
{
    public class ContenderActionServe : CoreBehaviour
    {
        /// <summary>
        /// This is the base height of the top of the toss; StartThrowBallLerp adds a random 0.1 to
        /// 0.2 to it.
        /// </summary>
        private const float SERVE_THROW_BALL_Y_POSITION = 2.5f;

        /// <summary>
        /// This is the length of the toss and run-up for a short move; long moves use
        /// GetThrowBallTime instead.
        /// </summary>
        [SerializeField] private float _throwBallTime = 0.6f;
        /// <summary>
        /// This is the wait before a standing serve strikes; the animation start is timed against
        /// it.
        /// </summary>
        [SerializeField] private float _serveWithoutJumpDelay = 0.5f;

        private float _timeToTarget = 0f;
        /// <summary>
        /// This is the share of the toss, as the lerp reports it, at which the strike animation
        /// starts; 0 means no start is pending.
        /// </summary>
        private float _timeStartAnimationServe = 0f;
        private float _percentRadiusAccuracy = 0f;
        private bool _wasForceOverflow = false;
        /// <summary>
        /// This is set by the public ServeToPosition. When it is false, the private ServeToPosition
        /// picks a default target and resets the team's serve controller.
        /// </summary>
        private bool _servePositionSet = false;

        private ContenderScript _contender;

        private Vector3 _throwBallStartPosition;
        private Vector3 _throwBallEndPosition;
        private Vector3 _contenderServeStartPosition;
        private Vector3 _contenderServeEndPosition;
        private Vector3 _targetBallPosition;

        private LerpScript _ballPositionLerp;
        private LerpScript _contenderPositionLerp;
        [CoreInject] private OutgoingClientRequestsQueue _outgoingClientRequestsQueue;
        [CoreInject] private GameRules _gameRules;
        #region Init Functions

        /// <summary>
        /// Creates both lerps so Update can drive them; multiplayer contenders also subscribe to
        /// echoed serve forces and to remote position updates.
        /// </summary>
        public void Init(ContenderScript contender)
        {
            _contender = contender;

            InitPositionBallLerp();
            InitPositionPlayerLerp();

            if (_contender.IsMultiplayer)
            {
                CoreGameEventsManager.Subscribe<ServeForceRequestEvent>(OnServeForceRequestEvent);
                CoreGameEventsManager.Subscribe<ContenderPositionLerpRequestEvent>(OnContenderPositionLerpRequestEvent);
            }
        }

        private void InitPositionBallLerp()
        {
            // The ball lerp is created only once, so calling Init again keeps the existing one.
            if (_ballPositionLerp == null)
            {
                _ballPositionLerp = new LerpScript(false, false, OnBallPositionLerp, OnBallPositionLerpStateChanged)
                {
                    Forward = true
                };
            }
        }

        private void InitPositionPlayerLerp()
        {
            _contenderPositionLerp = new LerpScript(false, false, OnPlayerPositionLerp)
            {
                Forward = true
            };
        }

        /// <summary>
        /// When the toss starts, the animation begins at once only if the computed share is 0, as
        /// when the strike takes as long as the toss; otherwise OnBallPositionLerp starts it. When
        /// the lerp stops, the ball is served.
        /// </summary>
        private void OnBallPositionLerpStateChanged(LerpScript lerp, bool forward, bool started)
        {
            if (started)
            {
                if (Mathf.Approximately(_timeStartAnimationServe, 0f))
                    StartServeAnimation(true, _throwBallEndPosition);
            }
            else
            {
                StartServe();
            }
        }

        private void OnBallPositionLerp(LerpScript lerp, bool forward, float time)
        {
            var value = Vector3.Lerp(_throwBallStartPosition, _throwBallEndPosition, time);
            BallScript.Instance.transform.position = value;

            // Starts the animation once the toss comes within 0.05 of the share, so a frame that
            // skips past the exact value still triggers it.
            if(!Mathf.Approximately(_timeStartAnimationServe,0f))
            {
                if (Mathf.Approximately(time, _timeStartAnimationServe))
                {
                    StartAnimationServeFromLerpValue();
                }
                else if(time >= _timeStartAnimationServe - 0.05f)
                {
                    StartAnimationServeFromLerpValue();
                }
            }
        }

        private void StartAnimationServeFromLerpValue()
        {
            // Cleared first, so later lerp ticks don't start the animation again.
            _timeStartAnimationServe = 0f;
            StartServeAnimation(true, _throwBallEndPosition);
        }

        private void OnPlayerPositionLerp(LerpScript lerp, bool forward, float time)
        {
            var v = Vector3.Lerp(_contenderServeStartPosition, _contenderServeEndPosition, time);
   
            // Only the owning client drives the position: it sends each point over UDP and moves
            // its own contender. A remote contender's ticks change nothing here; it follows
            // OnContenderPositionLerpRequestEvent instead.
            if (_contender.IsMultiplayer)
            {
                if (_contender.IsOurContender)
                {
                    //request to set lerp
                    _outgoingClientRequestsQueue.EnqueueUdp(new NetworkRequest((byte)NetworkRequestId.ContenderPositionLerp,
                        ZeroFormatterSerializer.Serialize(new ContenderPositionLerpRequest(_contender.TeamId, _contender.ContenderInfo.Id, v))));
                    OnContenderPositionLerpInternal(v);
                }
            }
            else
            {
                OnContenderPositionLerpInternal(v);
            }
        }

        private void OnContenderPositionLerpRequestEvent(object sender, EventArgs arg)
        {
            var result = (ContenderPositionLerpRequestEvent)arg;

            // Matches by team and player id, since every serve action gets every lerp event. The
            // owner's own positions come back too; it has already placed its contender.
            if (_contender.TeamId == result.Request.TeamId && _contender.ContenderInfo.Id == result.Request.ContenderId &&
                !_contender.IsOurContender)
            {
                // Positions from the other client are mirrored with ToRevertVectorWithoutY before
                // they are applied.
                OnContenderPositionLerpInternal(result.Request.Position.ToRevertVectorWithoutY());
            }
        }

        private void OnContenderPositionLerpInternal(Vector3 position)
        {
            _contender.transform.position = position;
        }
        #endregion

        #region Update Functions

        /// <summary>
        /// Starts a long toss and a long run-up together. Both use GetThrowBallTime, and no target
        /// is set here.
        /// </summary>
        public void ThrowUpBall()
        {
            StartThrowBallLerp(true);
            StartMoveContenderLerp(true);
        }

        public void ServeToPosition(Vector3 vrpTargetBallPosition, float vrpTimeToTarget, bool withJump, float vrpPercentRadiusAccuracy, bool vrpWasForceOverflow, bool startAnimations)
        {
            // Targets for the other client's contender are mirrored into local orientation,
            // keeping their height.
            if (_contender.IsMultiplayer && !_contender.IsOurContender)
            {
                vrpTargetBallPosition = vrpTargetBallPosition.RevertWithoutY();
            }

            _servePositionSet = true;
            _targetBallPosition = vrpTargetBallPosition;
            _timeToTarget = vrpTimeToTarget;
            _percentRadiusAccuracy = vrpPercentRadiusAccuracy;
            _wasForceOverflow = vrpWasForceOverflow;

            // With startAnimations false, the values are only stored for the next StartServe to
            // use.
            if (startAnimations)
            {
                if (withJump)
                {
                    StartThrowBallLerp();
                    StartMoveContenderLerp();
                }
                else
                {
                    // The animation is delayed by the serve delay minus the strike-up time, so the
                    // strike lands when StartServeDelay fires. For example, a 0.5 delay with a 0.2
                    // strike-up starts it after 0.3 s.
                    StartServeAnimation(false, BallScript.Instance.transform.position, _serveWithoutJumpDelay - _contender.Animation.TimeStrikeUp);
                    StartCoroutine(StartServeDelay(_serveWithoutJumpDelay));
                }
            }
        }

        private void ServeToPosition()
        {
            // The serve is skipped if this contender was the last to touch the ball.
            if (_contender == BallScript.Instance.LastContenderTouchedBall)
            {
                return;
            }

            _contender.Movement.StopMovement();
            BallScript.Instance.ResetBallVelocity();
            Vector3 ballPosition = BallScript.Instance.transform.position;

            // Without a set target, the ball aims 3 units along z toward zero from this
            // component's position and takes 0.8 s; z −8 gives −5 and z 7 gives 4. With a set
            // target, the ball is struck from height 3.1.
            if (!_servePositionSet)
            {
                _targetBallPosition = transform.position;

                if (_targetBallPosition.z < 0)
                {
                    _targetBallPosition.z += 3f;
                }
                else
                {
                    _targetBallPosition.z -= 3f;
                }

                _timeToTarget = 0.8f;
            }
            else
            {
                ballPosition.y = 3.1f;
            }

            BallScript.Instance.transform.position = ballPosition;

            Vector3 totalForce = BallScript.Instance.CalculateBestThrowSpeed(_targetBallPosition, _timeToTarget);

            var touchInfo = new ContenderTouchedBallInfo
            {
                BallVelocity = totalForce,
                TouchType = TouchType.Serve,
                ContenderTouched = _contender,
                TargetPosition = _targetBallPosition,
                TargetTime = _timeToTarget,
                WasForceOverflow = _wasForceOverflow,
                SupposedTarget = _targetBallPosition,
                SupposedTargetTime = _timeToTarget,
                PercentAccuracy = _percentRadiusAccuracy,
                TimeActionWorstValue = _contender.TeamScript.GamePlayController.Serve.PassValues.LongestTimeValue(_gameRules.DifficultyLevel),
                PercentPassStrength = ContenderTouchedBallInfo.CalculatePercentOfPassStrength(_timeToTarget, _contender.TeamScript.GamePlayController.Serve.PassValues, _gameRules.DifficultyLevel)
            };

            // In multiplayer the force isn't applied here. BallAddedForce is set on every client
            // and MultiplayerBallAddedForce only on the owner, which sends the request;
            // OnServeForceRequestEvent applies the force when it arrives.
            if (_contender.IsMultiplayer)
            {
                BallScript.Instance.BallAddedForce = true;
                if (_contender.IsOurContender)
                {
                    BallScript.Instance.MultiplayerBallAddedForce = true;
                    _outgoingClientRequestsQueue.EnqueueTcp(new NetworkRequest((byte)NetworkRequestId.ServeForce, ZeroFormatterSerializer.Serialize(new ServeForceRequest(totalForce,BallScript.Instance.SerializablePosition, _timeToTarget, touchInfo, _contender.GetTeamClientIds))));
                }
            }
            else
            {
                BallScript.Instance.AddForce(totalForce, _timeToTarget);
            }

            Publish(new PlayMatchSoundEvent(SoundType.Serve));
            Publish(new ContenderTouchBallPreviousEvent(touchInfo, _contender));
            Publish(new ContenderTouchBallEvent(touchInfo, _contender));

            // Only a default-target serve resets the serve controller; the flag is then cleared,
            // so the next serve needs a fresh target.
            if (!_servePositionSet)
            {
                _contender.TeamScript.GamePlayController.Serve.Reset();
            }

            _servePositionSet = false;

            // Clears IgnoreAll on the contender's collider actions once the ball has been
            // launched.
            _contender.ContenderColliderActions.IgnoreAll = false;
        }

        private void OnServeForceRequestEvent(object sender, EventArgs arg)
        {
            var result = (ServeForceRequestEvent)arg;

            // For the matching contender, values from the other client are mirrored before the
            // touch info, position and force are applied.
            if (_contender.IsTheSame(result.TeamContenderId))
            {
                BallScript.Instance.LastContenderTouchInfo = (ContenderTouchedBallInfo)(result.MyRequest ? result.TouchInfo : result.TouchInfo.Revert());
                BallScript.Instance.SetPosition(result.MyRequest ? result.BallPosition : result.BallPosition.RevertWithoutY());
                BallScript.Instance.AddForce(result.MyRequest ? result.Force : result.Force.RevertWithoutY(), result.TimeToGetToPosition);
            }
        }

        /// <summary>
        /// Moves the contender from its current spot to the z given by CalculateServeEndPositionZ.
        /// Any running lerp is stopped before it restarts over the chosen time.
        /// </summary>
        private void StartMoveContenderLerp(bool longMove = false)
        {
            _contenderServeStartPosition = _contenderServeEndPosition = _contender.transform.position;

            _contenderServeEndPosition.z = CalculateServeEndPositionZ(longMove, false);

            _contenderPositionLerp.Lerping = false;

            var time = _throwBallTime;
            if (longMove)
            {
                time = GetThrowBallTime(true);
            }

            _contender.Animation.StartRunAnimation(0, false);

            _contenderPositionLerp.StartLerp(time);
        }

        /// <summary>
        /// Returns the serve's max-to-min force time at the current difficulty, times 1.6; for
        /// example, 0.5 gives 0.8 s.
        /// </summary>
        private float GetThrowBallTime(bool longMove)
        {
            return _contender.TeamScript.GamePlayController.Serve.PassValues.ForceTimeFromMaxToMin(_gameRules.DifficultyLevel) * 1.6f;
        }

        private void StartThrowBallLerp(bool longMove = false)
        {
            // The toss changes only z and y, so x stays where the ball was.
            _throwBallStartPosition = _throwBallEndPosition = BallScript.Instance.transform.position;

            _throwBallEndPosition.z = CalculateServeEndPositionZ(longMove, true);

            _throwBallEndPosition.y = SERVE_THROW_BALL_Y_POSITION + CollectionsExtension.Random.Range(0.1f, 0.2f);

            _ballPositionLerp.Lerping = false;

            var time = _throwBallTime;
            if (longMove)
            {
                time = GetThrowBallTime(true);
            }

            // The strike animation starts this long before the toss ends so the hit meets the ball
            // at the top, kept as a share of the toss as the lerp reports it. With a time of 0.6
            // and a strike of 0.25 it starts at 0.35 s.
            _timeStartAnimationServe = (time - _contender.Strike.TimeStrike) / time;

            _ballPositionLerp.StartLerp(time);
        }

        /// <summary>
        /// Faces the target, launches the ball and then sends the team back to its defend
        /// positions, in that order.
        /// </summary>
        private void StartServe()
        {
            _contender.Animation.LookAtPoint(_targetBallPosition, false, false);
            ServeToPosition();
            MovePlayerBackToHisPosition();
        }

        /// <summary>
        /// The standing-serve path waits the delay, then serves.
        /// </summary>
        private IEnumerator StartServeDelay(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);

            StartServe();
        }

        private void StartServeAnimation( bool withJump, Vector3 lookPosition, float delay = 0f)
        {
            _contender.Animation.StartServeAnimation(withJump, delay);
            _contender.Animation.LookAtPoint(lookPosition, false, false);
        }

        protected void MovePlayerBackToHisPosition()
        {
            // Sends the whole team to the defend positions of its current position set.
            TeamScript team = _contender.TeamScript;
            team.Positions.MovePlayersToPositions(team.Positions.CurrentPositionSet.GetPositionsDefend());
        }

        /// <summary>
        /// The offset from the back-right corner's z is −0.1 for the contender and −1.0 for the
        /// ball, with a further −0.2 for a long move. Its sign is flipped when the team isn't the
        /// upper team. For example, the ball on a long move with corner z 9 and the team up gives
        /// 7.8.
        /// </summary>
        private float CalculateServeEndPositionZ(bool longPosition, bool forBall)
        {
            var teamScript = _contender.TeamScript;
            var zonePosition = teamScript.Zone.CornerBackRight;
            float zoneOffset = -0.1f;
            if(forBall)
            {
                zoneOffset -= 0.9f;
            }

            if (longPosition)
            {
                zoneOffset -= 0.2f;
            }

            return zonePosition.z + (teamScript.IsTeamUp ? zoneOffset : -zoneOffset);
        }

        /// <summary>
        /// The lerps advance only through these per-frame calls; the null checks cover frames
        /// before Init.
        /// </summary>
        private void Update()
        {
            _ballPositionLerp?.OnUpdateFunctionCalled();
            _contenderPositionLerp?.OnUpdateFunctionCalled();
        }

        #endregion

        #region Overrides

        protected override void BeforeDispose()
        {
            base.BeforeDispose();

            // Removes the same subscriptions Init added for multiplayer contenders.
            if (_contender.IsMultiplayer)
            {
                CoreGameEventsManager.Unsubscribe<ServeForceRequestEvent>(OnServeForceRequestEvent);
                CoreGameEventsManager.Unsubscribe<ContenderPositionLerpRequestEvent>(OnContenderPositionLerpRequestEvent);
            }
        }
        #endregion
    }
}

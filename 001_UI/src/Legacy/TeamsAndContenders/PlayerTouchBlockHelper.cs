/*
 * Runs a contender's block as three chained timed phases: a rise lerp, a hold lerp and a lowering
 * lerp. Each phase starts when the previous one finishes forward, and all three are advanced from
 * FixedUpdate. StartBlockSequence starts the rise and, while the game is playing, freezes the
 * contender's movement, records the arm collider centers and lowers the net plane. Near the end of
 * the rise the arm colliders are enabled, shifted sideways and tilted, and their centers slide up;
 * the lowering phase disables them and slides the centers back. Ball contacts on either arm go to
 * the contender's block action, and the block end restores movement and net height.
 */
using Collisions;
using Core;
using Core.Attributes;
using LerpUtils;
using Rules;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class PlayerTouchBlockHelper : CoreBehaviour
    {
        /// <summary>
        /// Net plane height set while a block is under way; OnBlockEnd puts it back to
        /// NetScript.NET_HEIGHT.
        /// </summary>
        private const float NET_PLANE_HEIGHT_BLOCK = 0.2f;
        public const float BLOCK_DELAY_TO_ANIMATION = 0f;
        public const float TIME_TO_UP_POSITION_ANIMATIONS = 0.4f;

        public float TimeToUpPosition;
        /// <summary>
        /// Length in seconds of the hold phase and of its stay animation.
        /// </summary>
        public float TimeInStayPosition;
        /// <summary>
        /// Length in seconds of the lowering phase, its animation and the collider slide back down.
        /// </summary>
        public float TimeToDownPosition;

        [SerializeField] private NetPlaneScript _netPlaneScript;

        [SerializeField] private GameObject _viewLeftArm;
        [SerializeField] private GameObject _viewRightArm;

        /// <summary>
        /// Collider centers captured when the block starts, plus the raised targets derived from
        /// them with y set to 2.5; the rise and lowering lerps interpolate between these pairs.
        /// </summary>
        private Vector3 _startPositionArmRight;
        private Vector3 _startPositionArmLeft;

        private Vector3 _endPositionArmRight;
        private Vector3 _endPositionArmLeft;

        /// <summary>
        /// Movement destination the contender had when the block started; OnBlockEnd may resume
        /// moving there. Null until a block has started while playing.
        /// </summary>
        private Vector3? _movementEndPosition;

        /// <summary>
        /// Range, in local x, for the arms' sideways offset; the left arm uses the mirrored range
        /// from -MaxArmXPosition to -MinArmXPosition.
        /// </summary>
        public float MaxArmXPosition;
        public float MinArmXPosition;
        /// <summary>
        /// Offsets measured inward from the outer limit, applied when the block activates (see
        /// SetLeftArmXTransition and SetRightArmXTransition).
        /// </summary>
        public float LeftArmTransponseXValue;
        public float RightArmTransponseXValue;

        /// <summary>
        /// Which arm colliders are switched on when the block activates.
        /// </summary>
        public bool ActiveLeftArm;
        public bool ActiveRightArm;

        [SerializeField] private ContenderBlockInfo _blockLeftArm;
        [SerializeField] private ContenderBlockInfo _blockRightArm;

        private ContenderScript _contender;
        /// <summary>
        /// Set when a block start froze movement; OnBlockEnd then lifts CantMove.
        /// </summary>
        private bool _invokeCantMoveOnEndBlock;
        /// <summary>
        /// Guards OnBlockActivate, which the rise lerp calls on every step past 92%, so the setup
        /// is applied once per block.
        /// </summary>
        private bool _blockActivated;
        /// <summary>
        /// When true, IsGamePlaying reports true regardless of the game rules, so
        /// StartBlockSequence(true) runs the start and end logic outside play.
        /// </summary>
        private bool _debug;

        [CoreInject]
        private GameRules _gameRules;

        /// <summary>
        /// The three phase timers; StartBlockSequence starts a new block only while none of them is
        /// lerping.
        /// </summary>
        private LerpScript _upLerp;
        private LerpScript _stayLerp;
        private LerpScript _downLerp;

        public void Init(ContenderScript contender)
        {
            _contender = contender;
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            // The hold lerp has no value callback: it only times the pause and reports when it
            // finishes.
            _upLerp = new LerpScript(false, false, OnEventLerpUpValueChanged, OnEventLerpUpStateChanged);
            _stayLerp = new LerpScript(false, false, null, OnEventLerpStayStateChanged);
            _downLerp = new LerpScript(false, false, OnEventLerpDownValueChanged, OnEventLerpDownStateChanged);

            // Subscribes each arm's collision event once; an arm with a missing collider or info
            // is skipped and never reports hits.
            InitBlockColliders();
        }

        private bool IsGamePlaying => _debug || _gameRules.IsGamePlaying;

        /// <summary>
        /// Collider, contact point and status are ignored; any reported contact counts as the ball
        /// touching the block.
        /// </summary>
        private void OnEventCollidedWithBall(Collider collider, Vector3 contactPoint, TriggerColliderStatus status)
        {
            _contender.ActionBlock.BallIsBlockEvent(BallScript.Instance);
        }

        private void FixedUpdate()
        {
            // Lerps are advanced here, on the physics step, in rise, lower, hold order.
            _upLerp.OnUpdateFunctionCalled();
            _downLerp.OnUpdateFunctionCalled();
            _stayLerp.OnUpdateFunctionCalled();
        }

        private void OnEventLerpUpStateChanged(LerpScript lerp, bool forward, bool started)
        {
            // Only the forward completion of the rise matters: it starts the stay animation and
            // the hold timer for TimeInStayPosition seconds.
            if (!started && forward)
            {
                _contender.Animation.StartBlockStayAnimation(TimeInStayPosition);
                SetDebugColor(Color.red);
                _stayLerp.LerpForwardAndBackward = false;
                _stayLerp.UseUnscaledTime = false;
                _stayLerp.StartLerp(TimeInStayPosition);
            }
        }

        private void OnBlockActivate()
        {
            // Early exit keeps colliders, offsets and tilt from being reapplied on later rise
            // steps.
            if (_blockActivated)
            {
                return;
            }
            _blockActivated = true;
            SetLeftArmColliderEnabled(ActiveLeftArm);
            SetRightArmColliderEnabled(ActiveRightArm);
            SetLeftArmXTransition(LeftArmTransponseXValue);
            SetRightArmXTransition(RightArmTransponseXValue);
            ChangeBlockRotationOnStartBlock();
        }

        private void OnBlockDeactivate()
        {
            // Clears the guard so the next block can activate; colliders are disabled and tilt
            // reset as the lowering phase begins.
            _blockActivated = false;
            SetLeftArmColliderEnabled(false);
            SetRightArmColliderEnabled(false);
            SetBlockRotation(0f);
        }

        private void OnEventLerpUpValueChanged(LerpScript lerp, bool forward, float time)
        {
            // The colliders only move in the last 8% of the rise. Example: time 0.96 gives
            // transferTime (0.96 - 0.92) / 0.08 = 0.5, so each center sits halfway to its raised
            // point; Approximately lets a value just under 0.92 still count.
            var difference = 0.92f; // from 92% to 100%
            if (time >= difference || Mathf.Approximately(time, difference))
            {
                OnBlockActivate();
                var transferTime = (time - difference) / 0.08f;
                var lerpResult = Vector3.Lerp(_startPositionArmLeft, _endPositionArmLeft, transferTime);
                SetLeftArmColliderCenter(lerpResult);
                lerpResult = Vector3.Lerp(_startPositionArmRight, _endPositionArmRight, transferTime);
                SetRightArmColliderCenter(lerpResult);
            }
        }

        private void OnEventLerpStayStateChanged(LerpScript lerp, bool forward, bool started)
        {
            if (!started && forward)
            {
                StartBlockDown();
            }
        }

        private void OnEventLerpDownStateChanged(LerpScript lerp, bool forward, bool started)
        {
            if (!started && forward)
            {
                OnBlockEnd();
            }
        }

        private void OnEventLerpDownValueChanged(LerpScript lerp, bool forward, float time)
        {
            // Mirror of the rise: time 0 puts the centers at the raised points and time 1 back at
            // the captured start.
            var lerpResult = Vector3.Lerp(_endPositionArmLeft, _startPositionArmLeft, time);
            SetLeftArmColliderCenter(lerpResult);
            lerpResult = Vector3.Lerp(_endPositionArmRight, _startPositionArmRight, time);
            SetRightArmColliderCenter(lerpResult);
        }

        public void StartBlockSequence(bool debug)
        {
            // The debug flag is stored even when a block is already running and the request is
            // ignored.
            _debug = debug;
            if (!_upLerp.Lerping && !_downLerp.Lerping && !_stayLerp.Lerping)
            {
                _upLerp.LerpForwardAndBackward = false;
                _upLerp.UseUnscaledTime = false;
                // Rise length 0.4 matches TIME_TO_UP_POSITION_ANIMATIONS and the rise animation
                // started in OnBlockStarted.
                _upLerp.StartLerpDelayed(0f, 0.4f);
                OnBlockStarted();
            }
        }

        private void StartBlockDown()
        {
            _contender.Animation.StartBlockDownAnimation(TimeToDownPosition);
            OnBlockDeactivate();
            _downLerp.LerpForwardAndBackward = false;
            _downLerp.UseUnscaledTime = false;
            _downLerp.StartLerp(TimeToDownPosition);
        }

        private void OnBlockStarted()
        {
            // Outside play the rise lerp still runs, but movement is not frozen and start and end
            // centers are not recaptured.
            if (!IsGamePlaying)
            {
                return;
            }
            // Destination saved before movement is frozen, so OnBlockEnd can resume it.
            _movementEndPosition = _contender.Movement.EndPosition;

            _contender.Movement.CantMove = true;

            _invokeCantMoveOnEndBlock = true;

            _contender.Animation.StartBlockUpAnimation(0.4f);

            _contender.Animation.LookAtNetUntilCantMove();

            // Start centers are read from the colliders now and only y of the target changes, so
            // the arms slide straight up to height 2.5 in collider space; an invalid arm starts
            // from zero.
            _startPositionArmLeft = GetLeftArmBlockColliderCenter();
            _endPositionArmLeft = _startPositionArmLeft;
            _endPositionArmLeft.y = 2.5f;

            _startPositionArmRight = GetRightArmBlockColliderCenter();
            _endPositionArmRight = _startPositionArmRight;
            _endPositionArmRight.y = 2.5f;

            SetDebugColor(Color.green);
            // Null-conditional: without a net plane the height is left alone here.
            _netPlaneScript?.SetPlaneOnHeight(NET_PLANE_HEIGHT_BLOCK);
        }

        private bool IsBallOnOtherSide()
        {
            // The product of the two z values is negative only when their signs differ, meaning
            // the ball and this helper are on opposite sides of z = 0; either at exactly zero
            // counts as the same side.
            return BallScript.Instance.transform.position.z * transform.position.z < 0;
        }

        private void OnBlockEnd()
        {
            _contender.Animation.BlockAnimationComplete();

            // Movement is resumed only when a saved destination exists, no new movement command
            // arrived during the block, the ball is on the other side and play continues.
            if (_invokeCantMoveOnEndBlock)
            {
                _contender.Movement.CantMove = false;
                if (_movementEndPosition != null 
                    && _contender.Movement.LastCommand == null
                    && IsBallOnOtherSide()
                    && IsGamePlaying)
                {
                    _contender.Movement.MoveContenderToPosition(_movementEndPosition.Value, ContenderMovementType.Normal);
                }
            }

            _netPlaneScript.SetPlaneOnHeight(NetScript.NET_HEIGHT);
        }

        private void SetDebugColor(Color color)
        {
            // Arm views are recolored only in debug builds: green while rising, red while holding.
            if (Debug.isDebugBuild)
            {
                _viewLeftArm?.GetComponent<MeshRenderer>()?.material.SetColor("_Color", color);
                _viewRightArm?.GetComponent<MeshRenderer>()?.material.SetColor("_Color", color);
            }
        }

        private void ChangeBlockRotationOnStartBlock()
        {
            // Tilt direction depends on the team's side: -5 degrees for the upper team, 5 for the
            // lower.
            if (_contender.TeamScript.IsTeamUp)
            {
                SetBlockRotation(-5f);
            }
            else
            {
                SetBlockRotation(5f);
            }
        }

        private void SetBlockRotation(float rotation)
        {
            // Only the x Euler angle is replaced; y and z come from the current rotation, so
            // facing is kept.
            var rotationQuaternion = transform.rotation;
            var valueRotation = rotationQuaternion.eulerAngles;
            valueRotation.x = rotation;
            rotationQuaternion.eulerAngles = valueRotation;
            transform.rotation = rotationQuaternion;
        }

        private Vector3 GetLeftArmBlockColliderCenter()
        {
            // Missing collider data falls back to the origin, which then becomes the start of the
            // slide.
            if (!IsLeftArmColliderValid)
            {
                return Vector3.zero;
            }
            return _blockLeftArm.BlockCollider.center;
        }

        private Vector3 GetRightArmBlockColliderCenter()
        {
            if (!IsRightArmColliderValid)
            {
                return Vector3.zero;
            }
            return _blockRightArm.BlockCollider.center;
        }

        private void SetLeftArmXTransition(float newX)
        {
            if (IsLeftArmColliderValid)
            {
                var position = _blockLeftArm.BlockCollider.gameObject.transform.localPosition;
                // Left arm works in the mirrored negative range. Example: MaxArmXPosition 1,
                // MinArmXPosition 0.2, newX 0.3 gives -1 + 0.3 = -0.7, inside [-1, -0.2]; newX 1.5
                // would clamp to -0.2.
                var minValue = -MaxArmXPosition;
                var maxValue = -MinArmXPosition;
                var lerpedValue = minValue + newX;
                lerpedValue = Mathf.Clamp(lerpedValue, minValue, maxValue);
                position.x = lerpedValue;
                _blockLeftArm.BlockCollider.gameObject.transform.localPosition = position;
            }
        }

        private void SetRightArmXTransition(float vrpNewX)
        {
            if (IsRightArmColliderValid)
            {
                var position = _blockRightArm.BlockCollider.gameObject.transform.localPosition;
                // Right arm counts inward from the positive limit; with the same numbers 1 - 0.3 =
                // 0.7, the mirror of the left arm's -0.7.
                var maxValue = MaxArmXPosition;
                var minValue = MinArmXPosition;
                var lerpedValue = maxValue - vrpNewX;
                lerpedValue = Mathf.Clamp(lerpedValue, minValue, maxValue);
                position.x = lerpedValue;
                _blockRightArm.BlockCollider.gameObject.transform.localPosition = position;
            }
        }

        private void SetLeftArmColliderCenter(Vector3 center)
        {
            if (IsLeftArmColliderValid)
            {
                _blockLeftArm.BlockCollider.center = center;
            }
            // In debug builds the arm view follows the center even when the collider itself is
            // missing.
            if (Debug.isDebugBuild && _viewLeftArm != null)
            {
                _viewLeftArm.transform.localPosition = center;
            }
        }

        private void SetRightArmColliderCenter(Vector3 center)
        {
            if (IsRightArmColliderValid)
            {
                _blockRightArm.BlockCollider.center = center;
            }
            if (Debug.isDebugBuild && _viewRightArm != null)
            {
                _viewRightArm.transform.localPosition = center;
            }
        }

        private bool IsLeftArmColliderValid
        {
            get
            {
                // An arm is usable only when both its collision info and its collider are
                // assigned; every collider access goes through this check.
                return _blockLeftArm?.BlockColliderInfo != null && _blockLeftArm.BlockCollider != null;
            }
        }

        private bool IsRightArmColliderValid
        {
            get
            {
                return _blockRightArm?.BlockColliderInfo != null && _blockRightArm.BlockCollider != null;
            }
        }

        private void InitBlockColliders()
        {
            if (IsLeftArmColliderValid)
            {
                _blockLeftArm.BlockColliderInfo.OnCollision += OnEventCollidedWithBall;
            }
            if (IsRightArmColliderValid)
            {
                _blockRightArm.BlockColliderInfo.OnCollision += OnEventCollidedWithBall;
            }
        }

        private void SetLeftArmColliderEnabled(bool enable)
        {
            if (IsLeftArmColliderValid)
            {
                _blockLeftArm.BlockCollider.enabled = enable;
            }
            if (Debug.isDebugBuild)
            {
                // View visibility follows the collider's enabled state only in debug builds.
                _viewLeftArm?.SetActive(enable);
            }
        }

        private void SetRightArmColliderEnabled(bool enable)
        {
            if (IsRightArmColliderValid)
            {
                _blockRightArm.BlockCollider.enabled = enable;
            }
            if (Debug.isDebugBuild)
            {
                _viewRightArm?.SetActive(enable);
            }
        }
    }
}

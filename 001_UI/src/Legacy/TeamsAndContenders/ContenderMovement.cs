/*
 * Moves a contender across the court by interpolating between two points on each physics step, and
 * reports start, arrival and finish through events. In single player, MoveContenderToPosition
 * moves at once. In multiplayer it only sends a request for the local player's own contender;
 * movement happens when the matching request event comes back through CoreGameEventsManager, which
 * also carries instant placements. While CantMove is set, new commands are parked in LastCommand
 * and replayed when it clears. Speed depends on movement type and, for normal runs, on the team's
 * defense value. Targets are clamped in z by team.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using Rules;
using TeamsAndContenders.Single;
using UnityEngine;
using Time = UnityEngine.Time;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    /// <summary>
    /// Wraps a ContenderOnPositionRequest for the event manager; ContenderMovement handles it by
    /// placing the contender without a run.
    /// </summary>
    public class ContenderOnPositionRequestEvent : CoreGameEvent {
        public ContenderOnPositionRequest Request { get; }
        public ContenderOnPositionRequestEvent(ContenderOnPositionRequest request) {
            Request = request;
        }
    }
    
    /// <summary>
    /// Wraps a MoveContenderToPositionRequest; ContenderMovement handles it by starting a run.
    /// </summary>
    public class MoveContenderToPositionRequestEvent : CoreGameEvent {
        public MoveContenderToPositionRequest Request { get; }
        public MoveContenderToPositionRequestEvent(MoveContenderToPositionRequest request) {
            Request = request;
        }
    }
    
    [RequireComponent(typeof(ContenderAnimation))]
    public class ContenderMovement : ContenderGlobalZone
    {
        public delegate void OnPlayerIsOnPosition(ContenderScript contender, Vector3 position, bool canceled);
        public delegate void OnPlayerMovementFinish();
        public delegate void OnPlayerMovementStart();

        /// <summary>
        /// Drives movement: FixedUpdate advances it, OnPositionLerp moves the transform and
        /// OnStateLerp fires the start and finish events.
        /// </summary>
        private LerpUtils.LerpScript _positionLerp;
        private Vector3 _startPosition;
        private Vector3 _endPosition;

        /// <summary>
        /// The command held back while CantMove was true; it becomes null once any move starts or
        /// movement is stopped.
        /// </summary>
        public ContenderMovementLastCommand LastCommand { get; private set; }

        public event OnPlayerIsOnPosition OnPlayerGotToPosition;
        public event OnPlayerMovementStart OnPlayerMovementStarted;
        public event OnPlayerMovementFinish OnPlayerMovementFinished;

        [CoreInject] private GameRules _gameRules;
        [CoreInject] private OutgoingClientRequestsQueue _outgoingClientRequestsQueue;
        
        /// <summary>
        /// Check if contender is moving to another place;
        /// </summary>
        public bool IsMovement => _positionLerp.Lerping;

        /// <summary>
        /// Get contender end position when contender is moving to another place, null if contender is not on movement
        /// </summary>
        public Vector3? EndPosition => _positionLerp.Lerping ? _endPosition : (Vector3?)null;

        /// <summary>
        /// If set to true and contender is moving, contender will stop movement
        /// </summary>
        public bool CantMove
        {
            get => _cantMove;
            set
            {
                // Only a real change acts. Setting true stops any run and fires cancelled events.
                // Setting false replays the parked command, if any, through
                // MoveContenderToPosition.
                if (value != _cantMove)
                {
                    _cantMove = value;
                    if (_cantMove)
                    {
                        StopMovement();
                    }
                    else
                    {
                        ContenderMovementLastCommand.InvokeLastCommand(this);
                    }
                }
            }
        }

        private BoxCollider _globalZone;
        private bool _cantMove;
        private ContenderScript _contenderScript;

        /// <summary>
        /// Time.time of the latest accepted or parked command; delayed moves that started before it
        /// are dropped.
        /// </summary>
        private float _timeLastMovementCommand = 0.0f;

        public void Init(ContenderScript contender)
        {
            _contenderScript = contender;
            // Only multiplayer contenders listen for server echoes; BeforeDispose unsubscribes
            // under the same check.
            if (contender.IsMultiplayer) {
                CoreGameEventsManager.Subscribe<MoveContenderToPositionRequestEvent>(OnMoveContenderToPositionRequestEvent);
                CoreGameEventsManager.Subscribe<ContenderOnPositionRequestEvent>(OnContenderOnPositionRequestEvent);
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            // Created in Awake, so Init and the move methods rely on Awake having run.
            _positionLerp = new LerpUtils.LerpScript(false, false, OnPositionLerp, OnStateLerp);
        }

        private void FixedUpdate()
        {
            // Movement advances on the physics step, not once per rendered frame.
            _positionLerp?.OnUpdateFunctionCalled();
        }

        private void OnStateLerp(LerpUtils.LerpScript lerp, bool forward, bool started)
        {
            // A run that starts or ends while CantMove is set is turned into a stop with cancelled
            // events.
            if (_cantMove)
            {
                StopMovement();
                return;
            }

            // On a natural end the finished event fires before the arrival event, the reverse of
            // the order used by TeleportToFinalPositionAndInvokeEvent and the position request
            // handler.
            if (!started)
            {
                InvokeEventMovementFinished();
            }
            else
            {
                OnPlayerMovementStarted?.Invoke();
            }

            // Only the end of a forward run counts as arriving at the position.
            if (!started & forward)
            {
                InvokeEventOnPosition(false);
            }
        }

        private void OnPositionLerp(LerpUtils.LerpScript lerp, bool forward, float time)
        {
            if (CantMove)
            {
                StopMovement();
                return;
            };

            // time is the interpolation factor between the two stored points; a NaN factor or a
            // NaN result leaves the transform where it is.
            if (float.IsNaN(time))
            {
                return;
            }

            Vector3 lerp1 = Vector3.Lerp(_startPosition, _endPosition, time);

            if (float.IsNaN(lerp1.x) || float.IsNaN(lerp1.y) || float.IsNaN(lerp1.z))
            {
                return;
            }

            transform.position = lerp1;
        }
        
        public void MoveContenderToPositionDelayed(Vector3 newPosition, float delay, ContenderMovementType movementType,
            bool checkGameEnd = false)
        {
            // The zone test here uses the target as given; the move is checked again when it
            // fires.
            if (!IsPositionInGlobalZone(newPosition))
                return;
            StartCoroutine(CoroutineMoveDelay(newPosition, delay, checkGameEnd, movementType));
        }

        private IEnumerator CoroutineMoveDelay(Vector3 newPosition, float delay, bool checkGameEnd,
            ContenderMovementType movementType)
        {
            // Start time of this delayed command, compared after the wait with the latest command
            // time.
            var time = Time.time;
            yield return new WaitForSecondsRealtime(delay);
            // A command issued after this coroutine began wins. For example: started at 5.0 s, a
            // direct move at 5.3 s and a 1 s delay, so 5.0 > 5.3 fails and this move is dropped. A
            // command in the same frame also drops it, because equal times fail the test.
            if (time > _timeLastMovementCommand)
            {
                // With checkGameEnd the move also needs IsGameReadyForPlay; without it the move
                // always goes ahead.
                if ((_gameRules.IsGameReadyForPlay && checkGameEnd) || !checkGameEnd)
                {
                    MoveContenderToPosition(newPosition, movementType);
                }
            }
        }

        private void MoveContenderToPositionMultiplayer(Vector3 newPosition, ContenderMovementType movementType, bool forceResetAnimation = false, bool lookAtNet = false) {
            // Only the local player's own contenders send requests; a call for any other contender
            // does nothing here.
            if (!_contenderScript.IsOurContender)
                return;
            _outgoingClientRequestsQueue.EnqueueTcp(new NetworkRequest((byte) NetworkRequestId.MoveContenderToPosition,
                ZeroFormatterSerializer.Serialize(new MoveContenderToPositionRequest(newPosition.ToSerializable(),
                    (byte) movementType, forceResetAnimation, lookAtNet,
                    (byte) _contenderScript.TeamId, (byte) _contenderScript.ContenderInfo.Id))));
        }

        private void OnMoveContenderToPositionRequestEvent(object sender, EventArgs arg) {
            var e = (arg as MoveContenderToPositionRequestEvent);
            // Every subscribed ContenderMovement sees each event, so team and contender id pick
            // the target, and that target marks the event consumed.
            if (e.Request.TeamId == _contenderScript.TeamId &&
                e.Request.ContenderId == _contenderScript.ContenderInfo.Id) {
                e.Consumed = true;
                // The local player's own contenders use the position as sent; others are converted
                // with ToRevertVectorWithoutY.
                var newPosition = _contenderScript.IsOurContender
                    ? e.Request.NewPosition.ToVector()
                    : e.Request.NewPosition.ToRevertVectorWithoutY();
                // fromRequest true skips the zone and CantMove checks, so a server move is never
                // parked.
                MoveContenderToPositionInternal(newPosition,
                    (ContenderMovementType) e.Request.MovementType,
                    e.Request.ForceResetAnimation, e.Request.LookAtNet, true);
            }
        }

        private void OnContenderOnPositionRequestEvent(object sender, EventArgs arg) {
            var e = (arg as ContenderOnPositionRequestEvent);
            if (e.Request.TeamId == _contenderScript.TeamId &&
                e.Request.ContenderId == _contenderScript.ContenderInfo.Id) {
                CoreLogger.Log(this, "OnContenderOnPositionRequestEvent: " + _contenderScript.ContenderInfo.Info.Name, LogLevel.EditorInfo);
                e.Consumed = true;
                var newPosition = _contenderScript.IsOurContender
                    ? e.Request.NewPosition.ToVector()
                    : e.Request.NewPosition.ToRevertVectorWithoutY();
                // Places the contender at once: stops any run, drops the parked command, switches
                // to idle, then fires arrival before finished.
                _endPosition = newPosition;
                transform.position = _endPosition;
                _positionLerp.Lerping = false;
                LastCommand = null;
                _contenderScript.Animation.StartIdleAnimation();
                InvokeEventOnPosition(false);
                InvokeEventMovementFinished();
            }
        }

        /// <summary>
        /// Start movement, call events for position reached and movement finished if able
        /// </summary>
        /// <param name="newPosition"></param>
        public void MoveContenderToPosition(Vector3 newPosition, ContenderMovementType movementType, 
            bool forceResetAnimation = false, bool lookAtNet = false)
        {
            if (_contenderScript.IsMultiplayer) {
                MoveContenderToPositionMultiplayer(newPosition, movementType, forceResetAnimation, lookAtNet);
            } else {
                MoveContenderToPositionInternal(newPosition, movementType, forceResetAnimation, lookAtNet);                
            }
        }
        
        public void MoveContenderToPositionInternal(Vector3 newPosition, ContenderMovementType movementType, 
            bool forceResetAnimation = false, bool lookAtNet = false, bool fromRequest = false)
        {
            if (this == null)
            {
                CoreLogger.Log(this, "Null ContenderMovement received MoveContenderToPositionRequestEvent.",  LogLevel.Error);
            }
            // Height stays at the current height, so only x and z change.
            newPosition.y = transform.position.y;
            
            // Outside the zone the command is dropped, except for server requests and while the
            // game state is PlayerChange.
            if (!fromRequest && !IsPositionInGlobalZone(newPosition) && _gameRules.GameState != GameState.PlayerChange)
                return;

            // z is clamped per team: with IsTeamUp a target z of 0.1 becomes 0.35; otherwise a z
            // of -0.2 becomes -0.35.
            if (_contenderScript.TeamScript.IsTeamUp)
            {
                if (newPosition.z < 0.35f)
                    newPosition.z = 0.35f;
            }
            else
            {
                if (newPosition.z > -0.35f)
                    newPosition.z = -0.35f;
            }

            // Stamped before the CantMove check, so a parked command also cancels earlier delayed
            // moves.
            _timeLastMovementCommand = Time.time;
            if (!fromRequest && CantMove)
            {
                LastCommand = new ContenderMovementLastCommand(newPosition, forceResetAnimation, movementType);
                return;
            }

            LastCommand = null;

            // Any current run is cut, and a fresh one-way run in scaled time starts from where the
            // contender stands.
            _positionLerp.Lerping = false;
            _positionLerp.LerpForwardAndBackward = false;
            _positionLerp.UseUnscaledTime = false;

            _startPosition = transform.position;
            _endPosition = newPosition;

            float speed = GetPlayerMovementSpeedDependOfType(movementType);

            float time = CalculateTimePlayerNeedToGetToPosition(_startPosition, _endPosition, speed);


            // A zero or negative time, such as a target equal to the current position, fires only
            // the arrival event; no start or finished event follows.
            if (Mathf.Approximately(time, 0f) || time < 0f)
            {
                InvokeEventOnPosition(false);
                return;
            }

            _positionLerp.StartLerp(time);

			// The contender faces the target unless lookAtNet asks it to face the net.
			if(!lookAtNet)
				_contenderScript.Animation.LookAtPoint(_endPosition);
			else
				_contenderScript.Animation.LookAtNet();
            _contenderScript.Animation.StartRunAnimation(0.0f, forceResetAnimation);
        }

        public void TeleportToFinalPositionAndInvokeEvent()
        {
            // Does nothing when no run is in progress; otherwise it jumps to the end and fires
            // arrival, then finished.
            if (_positionLerp.Lerping)
            {
                transform.position = _endPosition;
                _positionLerp.Lerping = false;
                LastCommand = null;
                _contenderScript.Animation.StartIdleAnimation();
                InvokeEventOnPosition(false);
                InvokeEventMovementFinished();
            }
        }

        /// <summary>
        /// Force move finish, reset to last command and call events for cancel movement
        /// </summary>
        public void StopMovement()
        {
            // Fires arrival with canceled true at the current position, then finished, even if
            // nothing was moving.
            _positionLerp.Lerping = false;
            LastCommand = null;

            InvokeEventOnPosition(true);
            InvokeEventMovementFinished();
        }
        
        /// <summary>
        /// This method calculates how much time player needs to get to position
        /// </summary>
        /// <param name="startPosition">Start position of player</param>
        /// <param name="endPosition">End position of player</param>
        /// <param name="contenderSpeedPerPixel">Speed that player is moving, the unit is: "map" units per seconds e.g. 0.75</param>
        /// <returns></returns>
        public float CalculateTimePlayerNeedToGetToPosition(Vector3 startPosition, Vector3 endPosition,
            float contenderSpeedPerPixel)
        {
            // Seconds equal distance over speed: 3 units at 1.5 units per second take 2 s. A zero
            // speed gives infinity rather than an exception.
            float distance = Vector3.Distance(startPosition, endPosition);
            return (distance) / contenderSpeedPerPixel;
        }

        /// <summary>
        /// This method returns player movement speed for the given movement type
        /// </summary>
        /// <returns></returns>
        /// <param name="movementType">Type of player movement</param>
        public float GetPlayerMovementSpeedDependOfType(ContenderMovementType movementType) {
            int defenseLevel = _contenderScript.TeamScript.TeamStrengthValues.Values.Defense;
            
            float speedDefenceModifier = 0.1f;
            // Defense above 1 adds 0.1 per level, to the normal speed only: defense 4 gives (4 -
            // 1) × 0.1 = 0.3 extra, and defense 1 or lower adds nothing.
            defenseLevel = Mathf.Max(0, defenseLevel - 1);
            
            float speed = 0;
            switch (movementType)
            {
                // Block and ContenderChange use fixed speeds that ignore defense; any other type
                // falls to the normal speed.
                case ContenderMovementType.Block:
                {
                    speed = _contenderScript.TeamScript.TeamStrengthValues.PLAYER_SPEED_BLOCK;
                    break;
                }
                case ContenderMovementType.ContenderChange:
                {
                    speed = _contenderScript.TeamScript.TeamStrengthValues.PLAYER_SPEED_PLAYER_CHANGE;
                    break;
                }
                case ContenderMovementType.Normal:
                default:
                {
                    speed = _contenderScript.TeamScript.TeamStrengthValues.PLAYER_SPEED_NORMAL +
                            (defenseLevel * speedDefenceModifier);
                    break;
                }
            }

            return speed;
        }

        /// <summary>
        /// Call this method if you want how much time player needs to get to position, with player movement speed aleady included
        /// </summary>
        /// <param name="endPosition">End position of player</param>
        /// <returns></returns>
        /// <param name="movementType">Type of player movement</param>
        public float GetTimePlayerNeedToGetToPosition(Vector3 endPosition, ContenderMovementType movementType)
        {
            // Estimates from the current transform position with no height change, z clamping or
            // zone test, so it can differ from the run MoveContenderToPositionInternal would
            // start.
            float speed = GetPlayerMovementSpeedDependOfType(movementType);

            return
                CalculateTimePlayerNeedToGetToPosition(transform.position, endPosition,
                    speed);
        }

        private void InvokeEventOnPosition(bool canceled)
        {
            // Arrival reports the transform position at the moment of the call, which for a cancel
            // is wherever the run stopped.
            OnPlayerGotToPosition?.Invoke(_contenderScript, transform.position, canceled);
        }

        private void InvokeEventMovementFinished()
        {
            OnPlayerMovementFinished?.Invoke();
        }

        protected override void BeforeDispose() {
            base.BeforeDispose();
            // Mirrors the subscribe check in Init.
            if (_contenderScript.IsMultiplayer) {
                CoreGameEventsManager.Unsubscribe<MoveContenderToPositionRequestEvent>(OnMoveContenderToPositionRequestEvent);
                CoreGameEventsManager.Unsubscribe<ContenderOnPositionRequestEvent>(OnContenderOnPositionRequestEvent);
            }
        }
    }

    /// <summary>
    /// A parked move: position, animation reset flag and movement type. lookAtNet is not kept, so a
    /// replay faces the target.
    /// </summary>
    public class ContenderMovementLastCommand
    {
        private Vector3 _position;
        private bool _forceResetAnimation;
        private ContenderMovementType _contenderMovementType;

        public ContenderMovementLastCommand(Vector3 position, bool forceResetAnimation, ContenderMovementType movementType)
        {
            _position = position;
            _forceResetAnimation = forceResetAnimation;
            _contenderMovementType = movementType;
        }

        public static void InvokeLastCommand(ContenderMovement movement)
        {
            // A null movement or no parked command does nothing. The replay goes through
            // MoveContenderToPosition, so in multiplayer it becomes a server request.
            var lastCommand = movement?.LastCommand;
            if (lastCommand != null)
            {
                movement.MoveContenderToPosition(lastCommand._position, lastCommand._contenderMovementType, lastCommand._forceResetAnimation);
            }
        }

        public override string ToString()
        {
            // Shows only the stored position.
            return "PMLC = " + _position;
        }
    }
}

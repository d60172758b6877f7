/*
 * Drives an orthographic camera each frame from two values, a camera state and a game state, which
 * the event handlers below mostly set. Update picks a goal point: the ball, a fixed target, a zoom
 * target or the start position. It then moves the camera a smoothed step toward that point, and
 * some modes refuse any step that would show area outside the stadium collider's bounds. Last, it
 * eases the orthographic size toward a base size times a multiplier. The zoom speed, size
 * multiplier and follow speed are shared fields that both handlers and per-frame code overwrite,
 * so the latest write wins.
 */
using System.Collections;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Legacy.TeamsAndContenders;
using Match.InGameEvents;
using Saveable;
using UI;
using UnityEngine;

namespace CameraUtils
{
	// ReSharper disable once InconsistentNaming
	public class CameraOperator : CoreBehaviour
	{
        [SerializeField] Camera _camera = null;
        [SerializeField] BoxCollider _stadiumCollider = null;

        [CoreInject] GameSaveManager _gameSaveManager = null;

        /// <summary>
        /// Selects which follow routine Update runs; Idle, set during delayed switches, matches
        /// none of them, so the camera holds position while the size still eases.
        /// </summary>
        public CameraState CameraState { get; set; } = CameraState.FollowTarget;
        public GameState GameState { get; set; }

        Transform _transform = null;

        Vector3 _zoomTargetPosition = default;
        Vector3 _targetPosition = default;

        float _zoomSpeed = 0.0f;
        float _lerpSizeSpeed = 0.0f;
        float _ballPositionSpeed = 1.0f;
        /// <summary>
        /// The eased target size is _baseOrthographicSize times this, e.g. base 10 times 1.34 gives
        /// 13.4.
        /// </summary>
        float _sizeMultiplier = BASE_SIZE_MULTIPLIER;

        Bounds _stadiumBounds = default;

        /// <summary>
        /// Time.time when PointPause was last entered; null until the first one, and used by the
        /// two-second checks.
        /// </summary>
        float? _startTimeTouchGround = null;

        const float BASE_BALL_POSITION_SPEED = 4.0f;
        const float BASE_LERP_SIZE_SPEED = 8.0f;
        const float BASE_SIZE_MULTIPLIER = 1.2f;

        Vector3 _baseCameraPosition = Vector3.zero;
        float _baseOrthographicSize = 1.0f;

        Bounds _cameraBounds = default;

        protected override void OnAwake()
        {
            base.OnAwake();

            _transform = transform;
            // The start position and size are captured once and act as the anchor that every
            // follow routine offsets from.
            _baseCameraPosition = _transform.position;
            _baseOrthographicSize = _camera.orthographicSize;
            _cameraBounds = _camera.OrthographicBounds();

            // Applied immediately so the first frame already shows the base multiplier instead of
            // easing into it.
            _camera.orthographicSize = _baseOrthographicSize * BASE_SIZE_MULTIPLIER;
            // Cached once, so BlockCamera never sees later changes to the collider.
            _stadiumBounds = _stadiumCollider.bounds;
        }

        bool CheckCurrentGameState(GameState expectedState) => this.GameState == expectedState;
        bool CheckCurrentCameraState(CameraState expectedState) => this.CameraState == expectedState;

        void Update()
        {
            var currentCameraPosition = _camera.transform.position;

            // During a player change the camera recentres on its start x/z and returns early, so
            // this frame runs neither the follow routines nor the size update.
            if (CheckCurrentGameState(GameState.PlayerChange))
            {
                currentCameraPosition.x = _baseCameraPosition.x;
                currentCameraPosition.z = _baseCameraPosition.z;
                // With speed 4 at 60 fps, t is about 0.067, so each frame closes roughly 7% of the
                // remaining gap.
                var newPosition = Vector3.Lerp(_camera.transform.position, currentCameraPosition, BASE_BALL_POSITION_SPEED * Time.deltaTime);
                SetCameraPosition(newPosition, false);
                return;
            }

            if (CheckCurrentCameraState(CameraState.FollowBall))
            {
                FollowBall(currentCameraPosition);
            }

            if (CheckCurrentCameraState(CameraState.FollowZoomTarget))
            {
                FollowZoomTarget(currentCameraPosition);
            }

            if (CheckCurrentCameraState(CameraState.FollowTarget))
            {
                FollowTarget(currentCameraPosition);
            }

            SetCameraOrtographicSize();
        }

        void FollowTarget(Vector3 currentCameraPosition)
        {
            FollowPoint(currentCameraPosition, _targetPosition, false);
        }

        /// <summary>
        /// Branch order sets priority: the first match writes the multiplier and/or speed, and any
        /// field it leaves alone keeps an earlier value, e.g. FollowZoomTarget keeps the zoom
        /// passed to ZoomTarget as the multiplier.
        /// </summary>
        void SetCameraOrtographicSize()
        {
            if (CheckCurrentGameState(GameState.PlayerChange))
            {
                _sizeMultiplier = 1.3f;
                _lerpSizeSpeed = BASE_LERP_SIZE_SPEED;
            }
            else if (CheckCurrentCameraState(CameraState.FollowTarget))
            {
                _sizeMultiplier = 1.34f;
            }
            else if (CheckCurrentCameraState(CameraState.FollowZoomTarget))
            {
                _lerpSizeSpeed = _zoomSpeed;
            }
            else if (CheckCurrentGameState(GameState.Serving_TeamDown) || CheckCurrentGameState(GameState.Serving_TeamUp))
            {
                _sizeMultiplier = 1.34f;
            }
            else if (CheckCurrentGameState(GameState.PointPause) && _startTimeTouchGround != null
                                                                 && Time.time - _startTimeTouchGround > 2.0f)
            {
                _sizeMultiplier = 1.34f;
                _lerpSizeSpeed = BASE_LERP_SIZE_SPEED;
            }
            else
            {
                _sizeMultiplier = BASE_SIZE_MULTIPLIER;
                _lerpSizeSpeed = BASE_BALL_POSITION_SPEED;
            }

            // Called every frame with 10, but it only takes effect under the conditions checked
            // inside it.
            SetBaseOrthographicSizeForOver2Ration(10.0f);
            
            // Mathf.Lerp clamps t to 0..1, so speed 8 at 60 fps closes about 13% of the gap per
            // frame, and speed 0 holds the size still.
            _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, _baseOrthographicSize * _sizeMultiplier, _lerpSizeSpeed * Time.deltaTime);
        }

        void FollowBall(Vector3 currentCameraPosition)
        {
            Vector3 point;
            
            // Two seconds after a point pause begins, the camera aims at the origin instead of the
            // ball.
            if (CheckCurrentGameState(GameState.PointPause) && _startTimeTouchGround != null
                && Time.time - _startTimeTouchGround > 2.0f)
            {
                point = Vector3.zero;
            }
            else
            {
                point = BallScript.Instance.transform.position;
            }

            // A ball below y = -1 also sends the camera toward the origin.
            if (point.y < -1.0f)
            {
                point = Vector3.zero;
            }
            
            FollowPoint(currentCameraPosition, point);
        }

        /// <summary>
        /// Normalising and then multiplying by distance gives back the raw offset, so the goal is
        /// the base position plus 20% of (point minus current camera) on x and z; e.g. base x 0,
        /// camera x 0, point x 10 gives goal x 2. The y stays at the camera's current height, and
        /// the zero check only avoids dividing by zero.
        /// </summary>
        void FollowPoint(Vector3 currentCameraPosition, Vector3 point, bool checkBounds = true)
        {
            var direction = point - currentCameraPosition;
            var distance = direction.magnitude;

            if (!Mathf.Approximately(distance, 0.0f))
            {
                direction /= distance;
            }

            currentCameraPosition.x = _baseCameraPosition.x + direction.x * distance * 0.2f;
            currentCameraPosition.z = _baseCameraPosition.z + direction.z * distance * 0.2f;
            var newPosition = Vector3.Lerp(_camera.transform.position, currentCameraPosition, _ballPositionSpeed * Time.deltaTime);
            SetCameraPosition(newPosition, checkBounds);
        }

        void FollowZoomTarget(Vector3 currentCameraPosition)
        {
            // Overwrites the shared follow speed, which keeps the zoom speed until the serving or
            // scoring handler resets it to 4.
            _ballPositionSpeed = _zoomSpeed;
            var targetPosition = _zoomTargetPosition;

            currentCameraPosition.x = targetPosition.x;
            currentCameraPosition.z = targetPosition.z;
            var newPosition = Vector3.Lerp(_camera.transform.position, currentCameraPosition, _ballPositionSpeed * Time.deltaTime);
            SetCameraPosition(newPosition, true);
        }

        /// <summary>
        /// A blocked move is dropped whole, not clamped, so the camera stays where it was for that
        /// frame.
        /// </summary>
        public void SetCameraPosition(Vector3 position, bool checkBounds)
        {
            if (checkBounds && BlockCamera(position))
            {
                return;
            }

            _camera.transform.position = position;
        }

        bool BlockCamera(Vector3 newPosition)
        {
            // Recomputed on every call because the orthographic size keeps changing; touching a
            // stadium edge (<= or >=) also blocks.
            _cameraBounds = _camera.OrthographicBounds();

            if (newPosition.z - _cameraBounds.size.z / 2.0f <= _stadiumBounds.min.z)
            {
                return true;
            }

            if (newPosition.z + _cameraBounds.size.z / 2.0f >= _stadiumBounds.max.z)
            {
                return true;
            }

            if (newPosition.x - _cameraBounds.size.x / 2.0f <= _stadiumBounds.min.x)
            {
                return true;
            }

            if (newPosition.x + _cameraBounds.size.x / 2.0f >= _stadiumBounds.max.x)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A delay of exactly zero applies at once; otherwise the coroutine keeps the camera Idle
        /// until it fires. Earlier coroutines are not stopped, so the last one to finish wins.
        /// </summary>
        void ChangeCameraState(float delay, CameraState newCameraState)
        {
            if (delay == 0.0f)
            {
                CameraState = newCameraState;
                return;
            }

            StartCoroutine(ChangeCameraStateWithDelay(delay, newCameraState));
        }
        
        void ChangeLerpSize(float delay, float newValue)
        {
            if (delay == 0.0f)
            {
                _lerpSizeSpeed = newValue;
                return;
            }

            StartCoroutine(ChangeLerpSizeWithDelay(delay, newValue));
        }

        IEnumerator ChangeLerpSizeWithDelay(float delay, float newValue)
        {
            yield return new WaitForSeconds(delay);
            _lerpSizeSpeed = newValue;
        }

        IEnumerator ChangeCameraStateWithDelay(float delay, CameraState newState)
        {
            CameraState = CameraState.Idle;

            yield return new WaitForSeconds(delay);

            CameraState = newState;
        }

        /// <summary>
        /// Changes the base only when the value differs, the canvas scaler type is
        /// MatchWidthOrHeight0, and the camera is in FollowTarget or the game is in GamePrepare.
        /// </summary>
        public void SetBaseOrthographicSizeForOver2Ration(float baseOrthographicSize)
        {
            if (baseOrthographicSize != _baseOrthographicSize && CanvasScalerModify.GetCanvasScalerType() == CanvasScalerType.MatchWidthOrHeight0)
            {
                if (CheckCurrentCameraState(CameraState.FollowTarget) || CheckCurrentGameState(GameState.GamePrepare))
                {
                    _baseOrthographicSize = baseOrthographicSize;
                }
            }
        }

        [CoreRegisterEventHandler(typeof(SetBaseOrtographicSizeForOver2RationEvent), false)]
        void OnSetBaseOrtographicSizeForOver2RationEvent(object sender, System.EventArgs arg)
        {
            SetBaseOrthographicSizeForOver2Ration((arg as SetBaseOrtographicSizeForOver2RationEvent).Size);
        }
        
        [CoreRegisterEventHandler(typeof(ZoomTargetEvent), false)]
        void OnZoomTargetEvent(object sender, System.EventArgs arg)
        {
            var zoomBall = arg as ZoomTargetEvent;
            ZoomTarget(zoomBall.Position, zoomBall.Zoom, zoomBall.LerpMultiplier);
        }
        
        [CoreRegisterEventHandler(typeof(SetCameraStateEvent), false)]
        void OnSetCameraStateEvent(object sender, System.EventArgs arg)
        {
            CameraState = (arg as SetCameraStateEvent).State;
        }

        /// <summary>
        /// Keeps the camera's current height and uses zoom directly as the size multiplier; e.g.
        /// zoom 0.8 with base 10 eases toward size 8 at lerpMultiplier speed.
        /// </summary>
        public void ZoomTarget(Vector3 positionTarget, float zoom, float lerpMultiplier = 10.0f)
        {
            _zoomSpeed = lerpMultiplier;
            var currentPosition = _camera.transform.position;
            _zoomTargetPosition = new Vector3(positionTarget.x, currentPosition.y, positionTarget.z);
            _sizeMultiplier = zoom;
            CameraState = CameraState.FollowZoomTarget;
        }

        [CoreRegisterEventHandler(typeof(GameStateChangedEvent), false)]
        void OnGameStateChangedEvent(object sender, System.EventArgs arg)
        {
            var gameStateChanged = arg as GameStateChangedEvent;
            this.GameState = gameStateChanged.State;

            if (this.GameState == GameState.PointPause)
            {
                // Starts the clock for the two-second checks in FollowBall and
                // SetCameraOrtographicSize.
                _startTimeTouchGround = Time.time;
            }
        }

        [CoreRegisterEventHandler(typeof(CameraIsReadyEvent), false)]
        void OnCameraIsReadyEvent(object sender, System.EventArgs arg)
        {
            // Unsubscribes itself first so the setup below reacts to the first ready event only.
            CoreGameEventsManager.Unsubscribe<CameraIsReadyEvent>(OnCameraIsReadyEvent);

            // Before the match starts, the camera idles for one second and then follows the fixed
            // target, with the size lerp speed set to 0 now and 0.8 a second later; once the match
            // has started, it follows the ball at once.
            if (!_gameSaveManager.CurrentGame.Value.MatchStarted)
            {
                ChangeCameraState(1.0f, CameraState.FollowTarget);
                ChangeLerpSize(0.0f, 0.0f);
                ChangeLerpSize(1.0f, 0.8f);
            }
            else
            {
                ChangeCameraState(0.0f, CameraState.FollowBall);
                ChangeLerpSize(0.0f, BASE_LERP_SIZE_SPEED);
            }
        }

        [CoreRegisterEventHandler(typeof(GameServingOnPositionsEvent), false)]
        void OnGameServingOnPositionsEvent(object sender, System.EventArgs arg)
        {
            // Resets both follow and size speeds to their base values, which undoes any zoom speed
            // left by FollowZoomTarget.
            ChangeCameraState(0.0f, CameraState.FollowBall);
            _lerpSizeSpeed = BASE_LERP_SIZE_SPEED;
            _ballPositionSpeed = BASE_BALL_POSITION_SPEED;
        }

        [CoreRegisterEventHandler(typeof(TeamScoredPointUpdateEvent), false)]
        void OnTeamScoredPointUpdateEvent(object sender, System.EventArgs arg)
        {
            _ballPositionSpeed = BASE_BALL_POSITION_SPEED;
        }
    }
    
    /// <summary>
    /// Carries the new game state to OnGameStateChangedEvent, which also records the PointPause
    /// start time.
    /// </summary>
    public class GameStateChangedEvent : CoreGameEvent
    {
        public GameState State { get; }

        public GameStateChangedEvent(GameState state)
        {
            State = state;
        }
    }
}

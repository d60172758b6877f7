/*
 * Turns one finger or mouse interaction on a collider-bearing marker into drag or tap events for
 * listeners of TouchEvent. Another component starts an interaction by assigning Touch; that first
 * assignment raises Began for drag markers or a tap for touch-item markers. Update then follows
 * the same finger id through Input touches, moving a drag marker in x and z and raising Moved.
 * When the finger ends, cancels or disappears, EndTouch raises Ended and ResetTouch clears the
 * state. Touch-item markers can instead follow a target object each physics step, and the
 * DebugOnMouse methods reproduce the drag and tap flow with the mouse.
 */
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using System;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;
using Legacy.TeamsAndContenders.Types;

namespace Legacy.TeamsAndContenders
{
    [RequireComponent(typeof(Collider))]
    public class TouchUserInfo : CoreBehaviour
    {
        #region On Event Delegate

        /// <summary>
        /// Receives the marker that fired and the phase: Began, Moved and Ended for drags, and
        /// Stationary for taps.
        /// </summary>
        public delegate void OnEventTouchUserInfo(TouchUserInfo info, TouchPhase phase);

        #endregion On Event Delegate

        #region Dependency Injection

        [CoreInject]
        // we use it in multiplayer only.
        private ClientNetworkLayer.Logic.OutgoingClientRequestsQueue _outgoingClientRequestsQueue;

        /// <summary>
        /// Its IsPaused flag stops touch tracking in Update.
        /// </summary>
        [CoreInject]
        private Rules.GameRules _gameRules;

        #endregion Dependency Injection

        #region Serializable Fields

        [SerializeField]
        private bool _isMultiplayer;

        [SerializeField]
        private int _touchUserInfoIndex;

        /// <summary>
        /// Public and serialized; Update does nothing for markers where it is false.
        /// </summary>
        [SerializeField]
        public bool IsTeamDown;

        /// <summary>
        /// Toggled by SetTouchEnable and read by IsTouchForCorrectUser.
        /// </summary>
        [SerializeField]
        private Collider _collider;

        /// <summary>
        /// Decides which events fire. DRAG markers move and send Began, Moved and Ended; TOUCH_ITEM
        /// markers send taps and can follow a target.
        /// </summary>
        [SerializeField]
        private TouchType _touchType;

        /// <summary>
        /// When set, every touch step is logged at Error level.
        /// </summary>
        [SerializeField]
        private bool _logTouch;

        [SerializeField]
        private bool _touchControlUserServer = true;

        #endregion Serializable Fields

        #region Private Static Fields

        private static int _dynamicTouchUserInfoIncrementIndex = 6;

        #endregion Private Static Fields

        #region Private Fields

        private Transform _transform;

        /// <summary>
        /// Set by FollowTarget and cleared by UnfollowAnyTarget. FixedUpdate reads it only for
        /// TOUCH_ITEM markers.
        /// </summary>
        private GameObject _targetToFollow;

        private BlockType _blockType;

        /// <summary>
        /// Records whether the current drag produced a Moved phase, so EndTouch can send one before
        /// Ended if it did not.
        /// </summary>
        private bool _wasMoving;

        /// <summary>
        /// Null while no finger is bound. Its fingerId ties later Input touches to this marker.
        /// </summary>
        private Touch? _touch;

        /// <summary>
        /// Mouse-only state that stops repeated down or up calls from repeating Began or Ended.
        /// </summary>
        private bool _mouseDown;

        #endregion Private Fields

        #region Public Events

        public event OnEventTouchUserInfo TouchEvent;

        #endregion Public Events

        #region Public Properties

        public int TeamId { get; private set; }

        public bool IsOurCrosshair { get; private set; }

        public void SetTouchEnable(bool enabled)
        {
            _collider.enabled = enabled;
        }

        public BlockType FollowedType
        {
            get
            {
                return _blockType;
            }
        }

        public bool IsTouchForCorrectUser
        {
            get
            {
                // True only when the serialized flag, which defaults to true, is set and the
                // collider is enabled.
                return _touchControlUserServer && _collider.enabled;
            }
        }

        public bool IsCorrectTouchType(TouchType touchType)
        {
            return touchType == _touchType;
        }

        public void UnfollowAnyTarget()
        {
            _targetToFollow = null;
        }

        public Touch? Touch
        {
            get
            {
                return _touch;
            }
            set
            {
                // Events fire only on the change from no touch to a touch. Updating an existing
                // touch, or clearing it to null, raises nothing.
                if (!_touch.HasValue && value.HasValue)
                {
                    if (IsCorrectTouchType(TouchType.DRAG))
                    {
                        // Start position.
                        InvokeDragStarted();
                    }
                    else if (IsCorrectTouchType(TouchType.TOUCH_ITEM))
                    {
                        // Start position.
                        InvokeTapEvent();
                    }
                }
                _touch = value;
            }
        }

        #endregion Public Properties

        #region Overridden Methods

        protected override void OnAwake()
        {
            _transform = transform;
            base.OnAwake();
            // crosshair layer
            gameObject.layer = 31;
        }

        public void InitForMulti(int teamId, bool isOurCrosshair)
        {
            TeamId = teamId;
            // Switches the marker to multiplayer regardless of the inspector value.
            _isMultiplayer = true;
            IsOurCrosshair = isOurCrosshair;
        }

        protected override void BeforeDispose()
        {
            base.BeforeDispose();
        }

        #endregion Overridden Methods

        #region Public Methods

        public void FollowTarget(GameObject obj, BlockType blockType)
        {
            // Following happens in FixedUpdate and only for TOUCH_ITEM markers. blockType is later
            // returned by FollowedType.
            _targetToFollow = obj;
            _blockType = blockType;
        }

        private void UpdatePositionTouch()
        {
            // Only drag markers follow the finger, and the main camera converts the screen
            // position into a world point.
            if (_touchType == TouchType.DRAG)
            {
                if (Touch.HasValue)
                {
                    Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Touch.Value.position);
                    UpdatePosition(worldPosition);
                }
            }
        }

        private void UpdatePosition(Vector3 worldPosition)
        {
            // Handle destroy by listener.
            if (this == null)
            {
                return;
            }

            // Set Fields
            if (_touchType == TouchType.DRAG)
            {
                // need to move only in x & z axis, because of the size, y is not important.
                Vector3 newPosition = _transform.position;
                newPosition.x = worldPosition.x;
                newPosition.z = worldPosition.z;
                _transform.position = newPosition;
            }
        }

        #endregion Public Methods

        #region Update Methods

        private void FixedUpdate()
        {
            if (_targetToFollow != null && _touchType == TouchType.TOUCH_ITEM)
            {
                Vector3 newPosition = _targetToFollow.transform.position;
                // Copies the target's x and z but pins the height at 15.
                _transform.position = new Vector3(newPosition.x, 15f, newPosition.z);
            }
        }

        private void Update()
        {
            // In a paused game, or on a marker without IsTeamDown, a bound touch is neither moved
            // nor ended here.
            if (_gameRules.IsPaused || !IsTeamDown)
            {
                return;
            }

            if (Touch.HasValue)
            {
                bool found = false;
                // Searches all current touches for the bound finger id.
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    Touch currenttouch = Input.GetTouch(i);
                    // Touch is checked again because EndTouch clears it inside the loop. Later
                    // touches then cannot match, and found is already true, so no second end
                    // follows.
                    if (Touch.HasValue && currenttouch.fingerId == Touch.Value.fingerId)
                    {
                        found = true;
                        switch (currenttouch.phase)
                        {
                            case TouchPhase.Moved:
                                DebugOnTouchEvent(TouchPhase.Moved);
                                // Set on every Moved phase, even for markers that are not drag
                                // markers.
                                _wasMoving = true;

                                // Only for the correct type.
                                if (IsCorrectTouchType(TouchType.DRAG))
                                {
                                    // Update position, then send event.
                                    Touch = currenttouch;
                                    UpdatePositionTouch();
                                    InvokeDragMoved();
                                }
                                break;

                            case TouchPhase.Stationary:
                                DebugOnTouchEvent(TouchPhase.Stationary);
                                break;

                            case TouchPhase.Ended:
                            case TouchPhase.Canceled:
                                DebugOnTouchEvent(currenttouch.phase);
                                EndTouch(currenttouch);
                                break;
                        }
                    }
                }

                // A bound finger that no longer appears in Input touches is ended without a final
                // position update.
                if (!found)
                {
                    EndTouch(null);
                }
            }
        }

        private void EndTouch(Touch? touch)
        {
            // For drags, the final touch moves the marker once more, and a drag that never moved
            // still sends one Moved before Ended. Example: a tap and release on a drag marker
            // yields Began, Moved, Ended.
            if (IsCorrectTouchType(TouchType.DRAG))
            {
                if (touch.HasValue)
                {
                    Touch = touch.Value;
                    UpdatePositionTouch();
                }

                if (!_wasMoving)
                {
                    InvokeDragMoved();
                }

                InvokeDragEnded();
            }
            // Runs for every touch type, so tap markers are released here too.
            ResetTouch();
        }

        #endregion Update Methods

        #region Event Handlers

        private void InvokeDragStarted()
        {
            DebugOnTouchEvent(TouchPhase.Began);
            InvokeEventTouch(TouchPhase.Began);
        }

        private void InvokeDragMoved()
        {
            DebugOnTouchEvent(TouchPhase.Moved);
            InvokeEventTouch(TouchPhase.Moved);
        }

        private void InvokeDragEnded()
        {
            DebugOnTouchEvent(TouchPhase.Ended);
            InvokeEventTouch(TouchPhase.Ended);
        }

        private void InvokeTapEvent()
        {
            DebugOnTouchEvent(TouchPhase.Stationary, true);
            InvokeEventTouch(TouchPhase.Stationary);
        }

        private void InvokeEventTouch(TouchPhase phase)
        {
            // With no listeners attached, nothing happens.
            TouchEvent?.Invoke(this, phase);
        }

        private void DebugOnTouchEvent(TouchPhase phase, bool tapped = false, bool reset = false)
        {
            if (!_logTouch)
            {
                return;
            }

            string message = null;
            // reset takes priority over tapped when both are set.
            if (reset)
            {
                message = "TOUCH RESET";
            }
            else if (tapped)
            {
                message = "TOUCH TAPPED EVENT";
            }
            else
            {
                message = $"TOUCH PHASE {phase}";
            }

            CoreLogger.Log(this, message, LogLevel.Error);
        }

        #region Mouse Debug Interface

        public void DebugOnMouseClick()
        {
            // Mouse clicks only reach tap markers, and they bypass the Touch property and the
            // pause and IsTeamDown checks.
            if (IsCorrectTouchType(TouchType.TOUCH_ITEM))
            {
                InvokeTapEvent();
            }
        }

        public void DebugOnMouseDrag()
        {
            // Drags are ignored until DebugOnMouseDown has set _mouseDown.
            if (!_mouseDown)
            {
                return;
            }

            if (IsCorrectTouchType(TouchType.DRAG))
            {
                Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                UpdatePosition(worldPosition);

                InvokeDragMoved();
            }
        }

        public void DebugOnMouseDown()
        {
            if (_mouseDown)
            {
                return;
            }

            // _mouseDown is set only for drag markers, so DebugOnMouseDrag and DebugOnMouseUp stay
            // inert on tap markers.
            if (IsCorrectTouchType(TouchType.DRAG))
            {
                _mouseDown = true;
                // Start position.
                InvokeDragStarted();
            }
        }

        public void DebugOnMouseUp()
        {
            if (!_mouseDown)
            {
                return;
            }

            if (IsCorrectTouchType(TouchType.DRAG))
            {
                _mouseDown = false;
                InvokeDragEnded();
            }
        }

        #endregion Mouse Debug Interface

        #endregion Event Handlers

        public void ResetTouch()
        {
            DebugOnTouchEvent(TouchPhase.Canceled, false, true);
            _wasMoving = false;
            // Clearing through the property raises no event, because the setter reacts only to
            // null becoming a value.
            Touch = null;
        }
    }
}

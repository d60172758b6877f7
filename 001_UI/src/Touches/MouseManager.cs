/*
 * Turns mouse presses, drags and releases into calls on TouchUserInfo components found by a
 * downward raycast. In a single-player scene the Unity mouse callbacks act on the hit targets
 * directly. In a multiplayer scene each press, click or release is packed into a
 * MouseTouchRequest, applied locally through OnMouseInputEvent and also queued for the network;
 * published MouseInputEvent instances pass through the same handler, filtered by team. _touches
 * holds the targets pressed on mouse-down, so drag and release reach the same objects, while
 * _dragging tells a click apart from the release that ends a drag.
 */
using System;
using System.Collections.Generic;
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using Development.Logging;
using Legacy.TeamsAndContenders;
using Multi;
using Rules;
using Unity.Mathematics;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;
namespace Touches
{
    /// <summary>
    /// The box collider is what makes Unity send OnMouseDown, OnMouseDrag and OnMouseUp to this
    /// component.
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    public class MouseManager : CoreBehaviour
    {
        [SerializeField]
        private bool _multiplayerScene;
        [SerializeField]
        private Camera _mainCamera;
        [SerializeField]
        private LayerMask _layerMask;

        /// <summary>
        /// Set by OnMouseDrag and cleared by the next button release in Update, or by a release
        /// while paused, so the release after a drag is not handled as a click.
        /// </summary>
        private bool _dragging;

        [CoreInject]
        private GameRules _gameRules;

        [CoreInject]
        private MultiplayerMatchCache _multiplayerMatchCache;


        private float2 MousePosition
        {
            get
            {

                return (_mainCamera.WorldToScreenPoint(Input.mousePosition).ToFloat2());
            }
        }

        private OutgoingClientRequestsQueue _outgoingNetworkRequestsQueue;

        protected override void OnAwake()
        {
            base.OnAwake();
            // Enabled in Awake so the mouse callbacks work even if the collider was saved
            // disabled.
            this.GetComponent<BoxCollider>().enabled = true;
        }

        void Start()
        {
            // The network queue and the event subscription are set up only in multiplayer; the
            // single-player paths never use them.
            if (_multiplayerScene)
            {
                _outgoingNetworkRequestsQueue = God.PrayFor<OutgoingClientRequestsQueue>();
                CoreGameEventsManager.Subscribe<MouseInputEvent>(OnMouseInputEvent, false);
            }
        }

        /// <summary>
        /// State 0 starts a press filtered by the request's team, 1 releases the held targets, and
        /// any other value is handled as a click filtered by team.
        /// </summary>
        private void OnMouseInputEvent(object sender, EventArgs arg)
        {
            var mouseTouch = arg as MouseInputEvent;
            // A request from this client uses its pixel position as is; any other uses the screen
            // fraction scaled by this screen's size, e.g. 0.25 on a 1920-pixel width gives x =
            // 480.
            var mousePosition = mouseTouch.MyRequest ? new Vector3(mouseTouch.MouseTouch.MousePosition.X, mouseTouch.MouseTouch.MousePosition.Y, 0) : new Vector3(UnityEngine.Screen.width * mouseTouch.MouseTouch.PercentageScreenOffset.X, UnityEngine.Screen.height * mouseTouch.MouseTouch.PercentageScreenOffset.Y, 0);
            switch (mouseTouch.MouseTouch.InputState)
            {
                case 0:
                    OnMouseDownInternalForTeam(mousePosition, mouseTouch.MouseTouch.TeamId);
                    break;
                case 1:
                    OnMouseUpInternal();
                    break;
                default:
                    NonDraggingMouseUpInternalForTeam(mousePosition, mouseTouch.MouseTouch.TeamId);
                    break;
            }
        }

        void Update()
        {
            // While paused nothing is handled here, including the clearing of _dragging.
            if (_gameRules.IsPaused) return;

            if (!_dragging)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    if (_multiplayerScene)
                    {
                        CoreLogger.Log(this, "Pushing mouse touch request 2.");
                        var touches = GetTouchesCollider(Input.mousePosition);
                        // Targets that are this player's own crosshair are dropped; if nothing
                        // else is hit, no request is built or sent.
                        touches.RemoveAll(i => i.IsOurCrosshair);
                        if (touches.Count > 0)
                        {
                            // The click is applied locally first and then sent over TCP;
                            // GetMouseTouchRequest is called once for each, and each call reads
                            // the current mouse position.
                            OnMouseInputEvent(this, new MouseInputEvent(GetMouseTouchRequest((byte)TouchState.NonDraggingMouseUp), true, true));
                            _outgoingNetworkRequestsQueue.EnqueueTcp(new NetworkRequest((byte)NetworkRequestId.MouseTouch, ZeroFormatterSerializer.Serialize(GetMouseTouchRequest((byte)TouchState.NonDraggingMouseUp))));
                        }
                    }
                    else
                    {
                        NonDraggingMouseUpInternal(Input.mousePosition);
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Cleared here rather than in OnMouseUp, so the release that ends a drag is not taken for a click.
                _dragging = false;
            }
        }

        private MouseTouchRequest GetEmptyMouseTouchRequest()
        {
            return new MouseTouchRequest();
        }

        private MouseTouchRequest GetMouseTouchRequest(byte state)
        {
            // The fraction is measured from the right and top edges: on a 1920×1080 screen a mouse
            // at (480, 270) gives (0.75, 0.75). The team id comes from the match cache.
            return new MouseTouchRequest(state, new SerializableVector2(Input.mousePosition.x, Input.mousePosition.y), new SerializableVector2((Screen.width - Input.mousePosition.x) / Screen.width, (Screen.height - Input.mousePosition.y) / Screen.height), _multiplayerMatchCache.ChosenTeamId);
        }

        /// <summary>
        /// Single-player click: every target under the point gets DebugOnMouseClick.
        /// </summary>
        private void NonDraggingMouseUpInternal(Vector3 mousePosition)
        {
            CoreLogger.Log(this, "NonDraggingMouseUpInternal", Development.Logging.LogLevel.CheatingError);
            var touches = GetTouchesCollider(mousePosition);
            foreach (var touch in touches)
            {
                touch?.DebugOnMouseClick();
            }
        }

        /// <summary>
        /// Unity calls this each frame while the button stays held after a press on the collider;
        /// it forwards the drag to the targets stored at mouse-down and marks the gesture as a
        /// drag.
        /// </summary>
        void OnMouseDrag()
        {
            // return if game is paused
            if (_gameRules.IsPaused)
            {
                return;
            }

            // Uses the list from the last press, so targets that come under the pointer during the
            // drag are not added.
            foreach (var touch in _touches)
            {
                touch?.DebugOnMouseDrag();
            }
            _dragging = true;
        }

        void OnMouseDown()
        {
            // return if game is paused
            if (_gameRules.IsPaused)
            {
                return;
            }


            if (_multiplayerScene)
            {

                var touches = GetTouchesCollider(Input.mousePosition);
                touches.RemoveAll(i => i.IsOurCrosshair);
                // As with a click, a press that hits only the own crosshair sends nothing.
                if (touches.Count > 0)
                {
                    OnMouseInputEvent(this, new MouseInputEvent(GetMouseTouchRequest((byte)TouchState.OnMouseDown), true, true));
                    _outgoingNetworkRequestsQueue.EnqueueTcp(new NetworkRequest((byte)NetworkRequestId.MouseTouch, ZeroFormatterSerializer.Serialize(GetMouseTouchRequest((byte)TouchState.OnMouseDown))));
                }
                else
                {
                    CoreLogger.Log(this, "OnMouseDown non available mouse targets.");
                }
            }
            else
            {
                OnMouseDownInternal(Input.mousePosition);
            }
        }

        /// <summary>
        /// Keeps only targets whose TeamId matches the request and stores them in _touches for the
        /// later drag and release.
        /// </summary>
        void OnMouseDownInternalForTeam(Vector3 mousePosition, int teamId)
        {
            _touches = GetTouchesCollider(mousePosition);
            _touches.RemoveAll(t => t.TeamId != teamId);
            foreach (var touch in _touches)
            {
                touch?.DebugOnMouseDown();
            }
        }

        void NonDraggingMouseUpInternalForTeam(Vector3 mousePosition, int teamId)
        {
            var touches = GetTouchesCollider(mousePosition);
            // A remote click keeps only its own team's targets; the local click also reaches the
            // block zones, which carry no team id.
            if (teamId != _multiplayerMatchCache.ChosenTeamId)
            {
                touches.RemoveAll(t => t.TeamId != teamId);
            }
            foreach (var touch in touches)
            {
                touch?.DebugOnMouseClick();
            }
        }

        void OnMouseDownInternal(Vector3 mousePosition)
        {
            // Replaces the held list on every press; the previous list is not released first.
            _touches = GetTouchesCollider(mousePosition);
            foreach (var touch in _touches)
            {
                touch?.DebugOnMouseDown();
            }
        }

        void OnMouseUp()
        {
            // A release while paused still ends the drag and frees the held targets, on both sides
            // in multiplayer, as below.
            if (_gameRules.IsPaused)
            {
                _dragging = false;
            }



            // The release is applied locally and sent over UDP without a hit check, unlike press
            // and click, which go over TCP only when something was hit.
            if (_multiplayerScene)
            {
                OnMouseInputEvent(this, new MouseInputEvent(GetMouseTouchRequest((byte)TouchState.OnMouseUp), true, true));
                _outgoingNetworkRequestsQueue.EnqueueUdp(new NetworkRequest((byte)NetworkRequestId.MouseTouch, ZeroFormatterSerializer.Serialize(GetMouseTouchRequest((byte)TouchState.OnMouseUp))));
            }
            else
            {
                OnMouseUpInternal();
            }
        }

        /// <summary>
        /// Shared by the press, drag and release paths: replaced on each press and emptied on
        /// release.
        /// </summary>
        private List<TouchUserInfo> _touches = new List<TouchUserInfo>(32);

        /// <summary>
        /// Releases every held target and then empties the list, so a drag without a new press
        /// reaches nothing.
        /// </summary>
        void OnMouseUpInternal()
        {
            foreach (var touch in _touches)
            {
                touch?.DebugOnMouseUp();
            }


            _touches.Clear();
        }

        /// <summary>
        /// The cast starts at the camera ray's origin and goes straight down for 300 units rather
        /// than along the camera ray, includes triggers and checks only layers in _layerMask. A hit
        /// is kept when its collider has TouchUserInfo reporting IsTouchForCorrectUser and it is
        /// not already listed, since one object can be hit through several colliders.
        /// </summary>
        List<TouchUserInfo> GetTouchesCollider(Vector3 mousePosition)
        {
            try
            {
                List<TouchUserInfo> usersPressed = new List<TouchUserInfo>(32);
                Ray mouseRay = _mainCamera.ScreenPointToRay(mousePosition);
                var hits = Physics.RaycastAll(mouseRay.origin, Vector3.down, 300f, _layerMask, QueryTriggerInteraction.Collide);
                if (hits != null && hits.Length > 0)
                {
                    foreach (var raycastHit in hits)
                    {
                        var touchUserInfo = raycastHit.collider.GetComponent<TouchUserInfo>();
                        if (touchUserInfo != null && touchUserInfo.IsTouchForCorrectUser && !usersPressed.Contains(touchUserInfo))
                        {
                            usersPressed.Add(touchUserInfo);
                        }
                    }

                }
                return usersPressed;

            }
            catch (Exception ex)
            {
                CoreLogger.Log(this, ex.ToString(), LogLevel.Error);
                throw ex;
            }
        }


        /// <summary>
        /// Removes the subscription made in Start; in a single-player scene nothing was subscribed.
        /// </summary>
        protected override void BeforeDispose()
        {
            base.BeforeDispose();
            CoreGameEventsManager.Unsubscribe<MouseInputEvent>(OnMouseInputEvent);
        }
    }
}

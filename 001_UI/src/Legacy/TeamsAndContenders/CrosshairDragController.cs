/*
 * Scene object that shows a crosshair and feeds touch drags into its CrosshairController. Until
 * the first drag it tracks a followed object. After that each drag event moves it, records the
 * point and forwards the position to the controller; when the drag ends it stops the controller
 * and may destroy itself. It builds a force renderer bound to the controller's force part. It also
 * draws a trail renderer and a particle trail that replays recorded points after a short delay; a
 * swipe intention event switches both to another look.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Attributes;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class CrosshairDragController : CrosshairRendererBase
    {
        /// <summary>
        /// Drags longer than this distance count as movement in IsDragAsMovement, and shorter ones
        /// as a tap.
        /// </summary>
        private const float DISTANCE_DRAG_AS_TAP = 1.5f;

        [SerializeField] private bool _rotateForceIndicator;
        [SerializeField] private GameObject _forcePrefab;
        [SerializeField] private GameObject _particleTrailPrefab;
        
        [SerializeField] public Drag Drag;
        [SerializeField] public TrailRenderer TrailRenderer;

        public bool DestroyOnTouchEnd { get; private set; }
        public bool DragEverStarted => Drag.DragEverStarted;
        public DragState DragState => Drag.DragState;
        public bool IsDragAsMovement => Drag.GetDistanceDrag() > DISTANCE_DRAG_AS_TAP;

        /// <summary>
        /// Set by the swipe intention event and never cleared here. It shortens the trail and turns
        /// on particle colouring.
        /// </summary>
        private bool _swipeFailed;
        private GameObject _gameObjectToFollow;
        private GameObject _particleTrail;
        private TrailParticleManager _particleTrailManager;
        private CrosshairForceRenderer _forceRenderer;
        /// <summary>
        /// Points waiting for the particle trail, each at this crosshair's height. The particle
        /// routine takes them oldest first.
        /// </summary>
        private List<Vector3> _savedTrail;
        private List<Vector3> _savedTrailCopy;
        /// <summary>
        /// True for another player's crosshair in multiplayer. No renderers are created and the
        /// trail stays off.
        /// </summary>
        private bool _blockVisibility;

        protected override void OnAwake()
        {
            base.OnAwake();
            
            Drag.DragEvent += OnDrag;
        }

        public void Init(CrosshairController controller, bool destroyOnTouchEnd, Color startColor, Color endColor, 
            GameObject gameObjectToFollow, bool blockVisibility)
        {
            _blockVisibility = blockVisibility;
            Init(controller, startColor, endColor);
            
            DestroyOnTouchEnd = destroyOnTouchEnd;
            _gameObjectToFollow = gameObjectToFollow;

            // Runs after the controller and flags are set, because CreateRenderers reads the
            // controller and _blockVisibility.
            CreateRenderers();
        }

        [CoreRegisterEventHandler(typeof(Match.InGameEvents.SwipeIntentionEvent))]
        private void OnSwipeIntentionEvent(object sender, EventArgs arg)
        {
            _swipeFailed = true;
        }

        private void OnDrag(Drag drag, DragState state, Vector3 wolrdPosition)
        {
            // Unity's overloaded comparison makes this true once the component is destroyed, so
            // late drag events are ignored.
            if (this == null || gameObject == null) return;
            
            OnTargetUpdated(wolrdPosition);

            _savedTrail.Add(new Vector3(wolrdPosition.x, transform.position.y, wolrdPosition.z));
            if (CrosshairController != null)
            {
                // The trail shows only for our own crosshair, on a controller that allows trails
                // (the setter factory), and only while no trick has started.
                if (!_blockVisibility &&CrosshairController.CanUseTrailRenderer &&
                    TrailRenderer != null && !CrosshairController.BlockTrailRenderer )
                {
                    TrailRenderer.enabled = true;
                    UpdateParticleTrail();
                }
                
                CrosshairController.OnPositionChanged(wolrdPosition);

                // Stop fixes the parts' final values first, and only then may the object be
                // destroyed.
                if (state == DragState.Ended)
                {
                    CrosshairController.Stop();

                    if (DestroyOnTouchEnd)
                        DestroyNow();
                }
            }
        }

        public void SetTrailRendererColor(Color color)
        {
            if (TrailRenderer != null)
            {
                var mat = TrailRenderer.material;
                if (mat != null)
                {
                    // Alpha is forced to 0.32 whatever the caller passed. The next method keeps
                    // the caller's alpha.
                    color.a = 0.32f;
                    mat.SetColor("_Color", color);
                }
            }
        }
        
        public void SetTrailRendererColorWithCustomizedAlpha(Color color)
        {
            if (TrailRenderer != null)
            {
                var mat = TrailRenderer.material;
                if (mat != null)
                {
                    mat.SetColor("_Color", color);
                }
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            
            // Before any drag, the saved trail is rebuilt each frame from the followed object's
            // position, and the crosshair follows that object.
            if (!Drag.DragEverStarted)
            {
                _savedTrail = new List<Vector3>();
                _savedTrail.Add(new Vector3(_gameObjectToFollow.transform.position.x, transform.position.y, _gameObjectToFollow.transform.position.z));
                OnTargetUpdated(_gameObjectToFollow.transform.position);
            }
            // OnDrag only ever turns the trail on, so a trail already showing is hidden here once
            // a trick starts.
            if (CrosshairController.BlockTrailRenderer && TrailRenderer.enabled)
                TrailRenderer.enabled = false;
        }

        protected override void CreateRenderers()
        {
            if (CrosshairController == null || _blockVisibility)
                return;

            CreateAccuracyRenderer();
            CreateForceRenderer();

            SetVisibleRenderers();
        }

        protected override void SetVisibleRenderers()
        {
            if (CrosshairController == null)
                return;

            // Force visibility mirrors the force part's Working flag. The accuracy renderer is
            // only turned on here, never hidden.
            if (CrosshairController.Force != null)
                SetForceRendererVisibility(CrosshairController.Force.Working);
            else
                SetForceRendererVisibility(false);

            if ((CrosshairController.Accuracy != null && CrosshairController.Accuracy.Working) ||
                (CrosshairController.Trick != null && CrosshairController.Trick.Working))
            {
                SetAccuracyRendererVisibility(true);
            }
        }

        private void SetForceRendererVisibility(bool visible)
        {
            _forceRenderer?.SetObjectVisibility(visible);
        }

        private void CreateForceRenderer()
        {
            // Built once. With _rotateForceIndicator its yaw is set to 180 degrees and the other
            // angles are kept.
            if (CrosshairController.Force != null && _forceRenderer == null)
            {
                _forceRenderer = CrosshairForceRenderer.Create(_forcePrefab, transform, CrosshairController.Force);

                if (_rotateForceIndicator)
                {
                    _forceRenderer.transform.eulerAngles =
                        new Vector3(_forceRenderer.transform.eulerAngles.x, 180, _forceRenderer.transform.eulerAngles.z);
                }
            }
        }

        public override void DestroyNow()
        {
            base.DestroyNow();
            if (_forceRenderer != null)
            {
                Destroy(_forceRenderer);
                _forceRenderer = null;
            }
            if (_particleTrail != null)
            {
                // Left set: a trail routine resuming before the end of the frame still moves it.
                Destroy(_particleTrail);
            }
        }

        private void FixedUpdate()
        {
            if (_swipeFailed && TrailRenderer != null)
            {
                // After a failed swipe the trail keeps only the last tenth of a second.
                TrailRenderer.time = 0.1f;
            }
        }

        private void UpdateParticleTrail()
        {
            if (_particleTrail == null)
            {
                _particleTrail = Instantiate(_particleTrailPrefab);
                _particleTrailManager = _particleTrail.GetComponent<TrailParticleManager>();
                _particleTrail.SetActive(true);
            }

            // Each drag event starts one routine, and each routine takes one saved point, so the
            // particle trail lags the drag by about 0.1 s of real time.
            StartCoroutine(ParticleTrailRoutine(0.1f));
        }

        IEnumerator ParticleTrailRoutine(float seconds)
        {
            if (_savedTrail != null && _savedTrail.Count > 0)
            {
                yield return new WaitForSecondsRealtime(seconds);

                if (_swipeFailed)
                {
                    _particleTrailManager.ActivateParticles();
                    var rendererColor = TrailRenderer.material.GetColor("_Color");
                    _particleTrailManager.SetParticlesColor(rendererColor);
                }

                _particleTrail.transform.position = _savedTrail[0];
                _savedTrail.RemoveAt(0);
            }
        }

        public static CrosshairDragController Create(GameObject prefab, CrosshairController controller, bool destroyOnTouchEnd, 
            Color startingColor, Color endColor, GameObject gameObjectToFollow, LayerMask mask, bool isMultiplayer, int teamId, bool isOurCrosshair)
        {
            // In multiplayer, crosshairs that are not ours are built hidden. The position takes x
            // and z from the followed object and height from the prefab.
            var blockVisibility = isMultiplayer && !isOurCrosshair;
            var pos = gameObjectToFollow.transform.position;
            pos.y = prefab.transform.position.y;
            var obj = Instantiate(prefab, pos, Quaternion.identity);
            obj.layer = (int)mask;
            
            var cross = obj.GetComponent<CrosshairDragController>();
            // A prefab without this component is destroyed and null is returned.
            if (cross == null)
            {
                Destroy(obj);
                return null;
            }

            if (isMultiplayer)
                obj.GetComponent<TouchUserInfo>().InitForMulti(teamId, blockVisibility);

            cross.Init(controller, destroyOnTouchEnd, startingColor, endColor, gameObjectToFollow, blockVisibility);

            return cross;
        }
    }
}

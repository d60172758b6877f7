/*
 * Reacts to the ball touching the stadium. On Awake it builds the arena rectangle on the ground
 * plane (x from -4.6 to 4.6, z from -9.16 to 9.16) and subscribes to the ColliderSettings
 * collision callback. Start shows the women's or men's bench sprite according to the currentGender
 * scene parameter. On each collision it may record the contact point, then ignores the touch while
 * either ball force flag is set. Otherwise it publishes a touch event, and also a gameplay error
 * when the point lies outside the rectangle.
 */
using Collisions;
using Core;
using Development.Logging;
using UnityEngine;
using States;
using Gender;
using UI;
using TeamsAndContenders.Single;
using ClientNetworkLayer.Requests.Handlers;
using Legacy.TeamsAndContenders;
using Match.InGameEvents;

namespace Stadium
{
    [RequireComponent(typeof(ColliderSettings))]
    public class Stadium: CoreBehaviour
    {
        public const float STADIUM_HALF_WIDTH = 4.6f;
        public const float STADIUM_HALF_HEIGHT = 9.16f;

        /// <summary>
        /// Packed as x = min x, y = max x, z = min z, w = max z.
        /// </summary>
        private Vector4 _arenaBounds;

        [SerializeField] private ColliderSettings _colliderSettings;
        [SerializeField] private Sprite _womenBench;
        [SerializeField] private Sprite _menBench;
        [SerializeField] private SpriteRenderer _benchSpriteRenderer;

        protected override void OnAwake()
        {
            base.OnAwake();
            _arenaBounds = new Vector4(-STADIUM_HALF_WIDTH, STADIUM_HALF_WIDTH, -STADIUM_HALF_HEIGHT, STADIUM_HALF_HEIGHT);
            _colliderSettings.OnCollision += OnBallCollidedWithStadiumEvent;
        }

        private void Start()
        {
            object g = CoreSceneManager.GetParam("currentGender");
            // A missing parameter shows the men's bench.
            bool isWomen = g != null && (GenderType) g == GenderType.WOMEN;
            _benchSpriteRenderer.sprite = isWomen ? _womenBench : _menBench;
        }

        private void OnBallCollidedWithStadiumEvent(Collider collider, Vector3 contactPoint, TriggerColliderStatus status)
        {
            // The end point is saved before the force check, so it is recorded even for touches
            // that are ignored.
            if(ServeForceRequestHandler.SAVE_END_POINT)
            {
                ServeForceRequestHandler.SaveEndPoint(contactPoint);
            }
            if(BallScript.Instance.BallAddedForce || BallScript.Instance.MultiplayerBallAddedForce)
            {
                CoreLogger.Log(this, "FLAGS BLOCKING COLLISION WITH STADIUM.", LogLevel.EditorInfo);
                return;
            }

            // The touch event is always published; the error event is added only for points
            // outside the arena.
            Publish(new BallTouchedStadiumEvent(contactPoint));
            if (!IsContainPointInsideArenaBounds(contactPoint))
            {
                Publish(new GamePlayErrorEvent());
            }
        }

        /// <summary>
        /// Checks if the contact point is within acceptable stadium / arena bounds.
        /// </summary>
        private bool IsContainPointInsideArenaBounds(Vector3 contactPoint)
        {
            // Bounds are inclusive and height is not checked; a point at (4.6, 3, 9.2) passes on x
            // but fails on z, since 9.2 > 9.16, so it counts as outside.
            return
                contactPoint.x >= _arenaBounds.x &&
                contactPoint.x <= _arenaBounds.y &&
                contactPoint.z >= _arenaBounds.z &&
                contactPoint.z <= _arenaBounds.w;
        }

        private void OnDrawGizmosSelected()
        {
        }
    }
}

/*
 * Drives the net's height, its reaction to ball contact, and the freeing of a ball that rests on
 * top of it. Height is stored as the y scale: the serve-height event sets it, and it is reset to
 * NET_HEIGHT when the ball passes the net. Update then notices the scale change and re-centres the
 * net vertically. A ball contact shakes the net through NetShake and publishes two touch events in
 * order.
 */
using ClientNetworkLayer.Logic;
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.Collections;
using Core.InternalCommunication;
using Match.InGameEvents;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    using System;

    public class NetScript : CoreBehaviour
    {
        [SerializeField] private bool _isMultiplayer;
        
        public const float NET_HEIGHT = 2f;

        [SerializeField] Collisions.ColliderSettings _colliderInfo;
        [SerializeField] private NetShake _netShake;

        private float _lastScaleY;

        [CoreInject] private OutgoingClientRequestsQueue _outgoingClientRequestsQueue;

        #region Unity Methods

        protected override void OnAwake()
        {
            base.OnAwake();
            _colliderInfo.ColliderEnter = true;
            _colliderInfo.OnCollision += OnEventColliderBall;
            // The network push event is subscribed only in multiplayer, and BeforeDispose
            // unsubscribes under the same flag, so the two checks must stay in step.
            if (_isMultiplayer)
            {
                CoreGameEventsManager.Subscribe<NetForceRequestEvent>(OnNetForceRequestEvent);
            }
        }

        #endregion

        #region Event Methods

        [CoreRegisterEventHandler(typeof(BallPassedNetEvent), false)]
        private void OnBallPassedNetEvent(object sender, EventArgs arg)
        {
            MakeNetHeight(NET_HEIGHT);
        }

        [CoreRegisterEventHandler(typeof(SetServeHeightEvent), false)]
        private void OnSetServeHeightEvent(object sender, EventArgs arg)
        {
            var se = arg as SetServeHeightEvent;
            MakeNetHeight(se.NetHeight);
        }

        #endregion

        #region Collider Methods

        private void OnEventColliderBall(Collider collider, Vector3 contactPoint, Collisions.TriggerColliderStatus status)
        {
            // Maps the contact x from -4.6..4.6 to 0..1 as the shake point; for example, x = 0
            // gives 0.5 and x = 2.3 gives 0.75. The shake side is -3 while the ball moves toward
            // +z and 3 otherwise.
            var halfWidth = 4.6f;
            _netShake.Shake(Mathf.InverseLerp(-halfWidth, halfWidth, contactPoint.x),
                BallScript.Instance.RigidbodyVelocity.z > 0 ? -3 : 3);
            Publish(new BallTouchedNetPreviousEvent());
            Publish(new BallTouchedNetEvent());
        }

        #endregion

        private void Update()
        {
            // Scale changes made by MakeNetHeight are picked up here, so the net is repositioned
            // in Update rather than inside MakeNetHeight.
            if (_lastScaleY != transform.localScale.y)
            {
                UpdateNetPosition();
            }

            // Add random force for the ball if it rests on the net
            if (!Mathf.Approximately(BallScript.Instance.transform.position.z, 0) || BallScript.Instance.HasVelocity) return;
            // Only a ball sitting at z ≈ 0 with no velocity gets this far. In multiplayer, every
            // client sets both flags, but only the client for which ClientCache.AmIDown holds
            // sends the request.
            if (_isMultiplayer)
            {
                BallScript.Instance.BallAddedForce = true;
                BallScript.Instance.MultiplayerBallAddedForce = true;
                if (ClientCache.AmIDown)
                {
                    _outgoingClientRequestsQueue.EnqueueTcp(new NetworkRequest(
                        27, ZeroFormatterSerializer.Serialize(new NetForceRequest(
                            new Vector3(0, 0, CollectionsExtension.Random.Range(-1, 1)).ToSerializable(),
                            BallScript.Instance.SerializablePosition,
                            1
                    ))));
                }
                return;
            }
            // Offline, the random z push is applied directly, with the same value 1 that the
            // multiplayer request carries.
            BallScript.Instance.AddForce(new Vector3(0, 0, CollectionsExtension.Random.Range(-1, 1)), 1);
        }

        private void OnNetForceRequestEvent(object sender, EventArgs arg)
        {
            var forceRequest = arg as NetForceRequestEvent;
            // A request made by this client applies the force as sent; a request from the other
            // side is first passed through RevertWithoutY.
            BallScript.Instance.AddForce(forceRequest.MyRequest ? forceRequest.Force : forceRequest.Force.RevertWithoutY(), forceRequest.TimeToGetToPosition);
        }

        private void UpdateNetPosition()
        {
            _lastScaleY = transform.localScale.y;
            var position = transform.position;
            // Centres the net at half its scaled height. A y scale of 2 puts it at y = 1, and the
            // serve height 1.4 puts it at y = 0.7.
            position.y = _lastScaleY / 2;
            transform.position = position;
        }

        public void MakeNetHeight(float newHeight)
        {
            var scale = transform.localScale;
            scale.y = newHeight;
            transform.localScale = scale;
        }

        public float NetHeight => transform.localScale.y;

        protected override void BeforeDispose()
        {
            base.BeforeDispose();
            if (_isMultiplayer)
            {
                CoreGameEventsManager.Unsubscribe<NetForceRequestEvent>(OnNetForceRequestEvent);
            }
        }
    }
}

/*
 * Filters Unity physics callbacks on this object and forwards the matching ones to the OnCollision
 * delegate. Each trigger or collision callback passes the other collider, a point, an enter, exit
 * or stay status and whether it came from a trigger into one shared check. That check tests the
 * per-status flags first and the layer mask second, and invokes subscribers only when both pass.
 */
using System;
using BallPhysics;
using Core;
using Core.InternalCommunication;
using UnityEngine;

namespace Collisions
{
    public class ColliderSettings : CoreBehaviour
    {
        [SerializeField]
        private Collider _collider;
        
        [SerializeField]
        public LayerMask ColliderMask;
        
        [SerializeField] 
        public bool TriggerEnter = true;

        [SerializeField]
        public bool TriggerStay;
        
        [SerializeField]
        public bool TriggerExit;

        [SerializeField]
        public bool ColliderEnter;

        [SerializeField]
        public bool ColliderExit;
        
        /// <summary>
        /// Receives the other collider, a point and the status; nothing happens while no subscriber
        /// is attached.
        /// </summary>
        public Action<Collider, Vector3, TriggerColliderStatus> OnCollision;

        private int _collisionMasks;

        private void CheckColliderInfo(Collider colliderToCheck, Vector3 contactPoint, TriggerColliderStatus status,
            bool trigger)
        {
            if (!IsCorrectColliderTypeAndAction(status, trigger))
                return;

            // Shifts 1 by the other object's layer to test that layer's bit, so layer 8 tests the
            // bit worth 256 in the mask.
            if ((ColliderMask.value & (1 << colliderToCheck.gameObject.layer)) != 0)
                OnCollision?.Invoke(colliderToCheck, contactPoint, status);
        }

        /// <summary>
        /// Trigger events use the three Trigger flags, while non-trigger collisions only match
        /// Enter or Exit, so a Stay status without a trigger returns false.
        /// </summary>
        public bool IsCorrectColliderTypeAndAction(TriggerColliderStatus status, bool trigger)
        {
            if (trigger)
            {
                if ((status == TriggerColliderStatus.Enter && TriggerEnter) ||
                    (status == TriggerColliderStatus.Exit && TriggerExit) ||
                    (status == TriggerColliderStatus.Stay && TriggerStay))
                {
                    return true;
                }
            }
            else
            {
                if ((status == TriggerColliderStatus.Enter && ColliderEnter) ||
                    (status == TriggerColliderStatus.Exit && ColliderExit))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// For triggers the reported point is the other collider's transform position, not a real
        /// contact point.
        /// </summary>
        private void OnTriggerEnter(Collider otherCollider) =>
            CheckColliderInfo(otherCollider, otherCollider.transform.position, TriggerColliderStatus.Enter, true);

        private void OnTriggerExit(Collider otherCollider) =>
            CheckColliderInfo(otherCollider, otherCollider.transform.position, TriggerColliderStatus.Exit, true);

        private void OnTriggerStay(Collider otherCollider) =>
            CheckColliderInfo(otherCollider, otherCollider.transform.position, TriggerColliderStatus.Stay, true);


        private void OnCollisionEnter(Collision otherCollider) =>
            CheckColliderInfo(otherCollider.collider, otherCollider.GetContactPointFromCollision(),
                TriggerColliderStatus.Enter, false);

        private void OnCollisionExit(Collision otherCollider) =>
            CheckColliderInfo(otherCollider.collider, otherCollider.GetContactPointFromCollision(),
                TriggerColliderStatus.Exit, false);
    }
}

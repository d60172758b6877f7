/*
 * Caches the ColliderSettings component of each of three serialized colliders at Awake, after the
 * base setup, so ContenderColliderActions can subscribe to their OnCollision events. Readers must
 * run after OnAwake, because the properties stay null until then.
 */
using Collisions;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class ContenderColliderArea : ContenderGlobalZone
    {
        [SerializeField] private Collider _worstCollider = null;
        [SerializeField] private Collider _defenseDownCollider = null;
        [SerializeField] private Collider _strikeCollider = null;

        public ColliderSettings WorstColliderInfo { get; private set; }
        public ColliderSettings DefenseDownColliderInfo { get; private set; }
        public ColliderSettings StrikeColliderInfo { get; private set; }

        protected override void OnAwake()
        {
            base.OnAwake();

            WorstColliderInfo = _worstCollider.GetComponent<ColliderSettings>();
            DefenseDownColliderInfo = _defenseDownCollider.GetComponent<ColliderSettings>();
            StrikeColliderInfo = _strikeCollider.GetComponent<ColliderSettings>();
        }
    }
}

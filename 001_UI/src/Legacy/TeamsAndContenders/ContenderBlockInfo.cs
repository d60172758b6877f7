/*
 * Pairs a capsule collider with its collision settings as one serializable entry that can be
 * edited in the inspector.
 */
using System;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    [Serializable]
    public class ContenderBlockInfo
    {
        public CapsuleCollider BlockCollider;
        public Collisions.ColliderSettings BlockColliderInfo;
    }
}

/*
 * Small inlined helpers that pick a collision point and test points against flat rectangular
 * bounds on the X–Z plane.
 */
using System.Runtime.CompilerServices;
using Unity.Mathematics;
using UnityEngine;

#nullable enable

namespace BallPhysics
{
    public static class CollisionsExtension
    {
        /// <summary>
        /// Uses the first contact point, or the collider's bounds centre when the collision has no
        /// contacts.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float3 GetContactPointFromCollision(this Collision collision) =>
            collision.contacts is null || collision.contacts.Length == 0
                ? collision.collider.bounds.center
                : collision.contacts[0].point;

        /// <summary>
        /// Bounds are packed as (minX, maxX, minZ, maxZ), inclusive, and Y is ignored; e.g. point
        /// (1, 9, 2) against (0, 2, 0, 3) is inside.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsPointInsideBounds(this float3 point, float4 bounds) =>
            point.x >= bounds.x && point.x <= bounds.y && point.z >= bounds.z && point.z <= bounds.w;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsPointInsideBounds(this Vector3 point, float4 bounds) =>
            point.x >= bounds.x && point.x <= bounds.y && point.z >= bounds.z && point.z <= bounds.w;
    }
}

/*
 * Data holders for ball simulation. BallPhysicsSimulateResult is one sample of a simulated
 * trajectory, which callers read to place a ball at a point in time. BallPhysicsStoreValues takes
 * a snapshot of a Transform and its Rigidbody settings when built, and writes the same values back
 * later with ApplyToGameObject, copying field by field in both directions.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

#nullable enable

namespace BallPhysics
{
    /// <summary>
    /// Setters are internal, so outside this assembly a result cannot be changed once it is built.
    /// </summary>
    public class BallPhysicsSimulateResult
    {
        public BallPhysicsSimulateResult(float time, Vector3 position, Quaternion rotation, Vector3 velocity)
        {
            Time = time;
            Position = position;
            Rotation = rotation;
            Velocity = velocity;
        }

        /// <summary>
        /// Builds a sample at time 0 with zero velocity and identity rotation, e.g. a resting ball
        /// at a start position.
        /// </summary>
        public static BallPhysicsSimulateResult CreateEmpty(Vector3 position) =>
            new BallPhysicsSimulateResult(0f, position, Quaternion.identity, Vector3.zero);

        /// <summary>
        /// Same as above, but keeps the given rotation.
        /// </summary>
        public static BallPhysicsSimulateResult CreateEmpty(Vector3 position, Quaternion rotation) =>
            new BallPhysicsSimulateResult(0f, position, rotation, Vector3.zero);


        /// <summary>
        /// Simulate Result - Time
        /// </summary>
        public float Time { get; internal set; }

        /// <summary>
        /// Simulate Result - Position
        /// </summary>
        public Vector3 Position { get; internal set; }

        /// <summary>
        /// Simulate Result - Rotation
        /// </summary>
        public Quaternion Rotation { get; internal set; }

        /// <summary>
        /// Simulate Result - Velocity
        /// </summary>
        public Vector3 Velocity { get; internal set; }
    }

    /// <summary>
    /// Field-by-field copy of a Transform pose and Rigidbody settings; the constructor fills it
    /// from the given objects straight away.
    /// </summary>
    public class BallPhysicsStoreValues
    {
        public BallPhysicsStoreValues(ref Transform transform, ref Rigidbody rigidbody) =>
            RetrieveDataFromGameObject(ref transform, ref rigidbody);

        /// <summary>
        /// The Transform pose is set first and the Rigidbody position and rotation last, so if the
        /// two stored poses differ, the Rigidbody values are written last.
        /// </summary>
        public void ApplyToGameObject(ref Transform transform, ref Rigidbody rigidbody)
        {
            transform.position = this.Position;
            transform.rotation = this.Rotation;
            rigidbody.angularVelocity = AngularVelocity;
            rigidbody.drag = Drag;
            rigidbody.angularDrag = AngularDrag;
            rigidbody.mass = Mass;
            rigidbody.useGravity = UseGravity;
            rigidbody.maxDepenetrationVelocity = MaxDepenetrationVelocity;
            rigidbody.isKinematic = IsKinematic;
            rigidbody.freezeRotation = FreezeRotation;
            rigidbody.collisionDetectionMode = CollisionDetectionMode;
            rigidbody.centerOfMass = CenterOfMass;
            rigidbody.inertiaTensorRotation = InertiaTensorRotation;
            rigidbody.inertiaTensor = InertiaTensor;
            rigidbody.detectCollisions = DetectCollisions;
            rigidbody.position = RigidbodyPosition;
            rigidbody.rotation = RigidbodyRotation;
            rigidbody.maxAngularVelocity = MaxAngularVelocity;
        }

        /// <summary>
        /// Overwrites every field with the current values, so calling it again refreshes the
        /// snapshot in place.
        /// </summary>
        public void RetrieveDataFromGameObject(ref Transform transform, ref Rigidbody rigidbody)
        {
            this.Position = transform.position;
            this.Rotation = transform.rotation;
            AngularVelocity = rigidbody.angularVelocity;
            Drag = rigidbody.drag;
            AngularDrag = rigidbody.angularDrag;
            Mass = rigidbody.mass;
            UseGravity = rigidbody.useGravity;
            MaxDepenetrationVelocity = rigidbody.maxDepenetrationVelocity;
            IsKinematic = rigidbody.isKinematic;
            FreezeRotation = rigidbody.freezeRotation;
            CollisionDetectionMode = rigidbody.collisionDetectionMode;
            CenterOfMass = rigidbody.centerOfMass;
            InertiaTensorRotation = rigidbody.inertiaTensorRotation;
            InertiaTensor = rigidbody.inertiaTensor;
            DetectCollisions = rigidbody.detectCollisions;
            RigidbodyPosition = rigidbody.position;
            RigidbodyRotation = rigidbody.rotation;
            MaxAngularVelocity = rigidbody.maxAngularVelocity;
        }

        /// <summary>
        /// Each public field mirrors the copied member of the same name. Position and Rotation come
        /// from the Transform; RigidbodyPosition and RigidbodyRotation come from the Rigidbody.
        /// </summary>
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 AngularVelocity;
        public float Drag;
        public float AngularDrag;
        public float Mass;
        public bool UseGravity;
        public float MaxDepenetrationVelocity;
        public bool IsKinematic;
        public bool FreezeRotation;
        public CollisionDetectionMode CollisionDetectionMode;
        public Vector3 CenterOfMass;
        public Quaternion InertiaTensorRotation;
        public Vector3 InertiaTensor;
        public bool DetectCollisions;
        public Vector3 RigidbodyPosition;
        public Quaternion RigidbodyRotation;
        public float MaxAngularVelocity;
    }
}

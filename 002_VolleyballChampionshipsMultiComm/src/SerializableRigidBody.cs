/*
 * Captures the physics state of a Unity Rigidbody as ZeroFormatter-serializable values and can
 * write it back. A snapshot comes from the Rigidbody constructor, from the implicit conversion
 * that calls it, or from explicit values. ApplyToRigidbody then copies all sixteen properties onto
 * a target body. The equality operators compare a snapshot against a live Rigidbody, but only on
 * its motion and mass-distribution vectors.
 */
using UnityEngine;
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes {
	[ZeroFormattable]
	public struct SerializableRigidBody {
		[Index(0)]
		public bool UseGravity { get; set; }
		[Index(1)]
		public bool IsKinematic { get; set; }
		[Index(2)]
		public bool FreezeRotation { get; set; }
		[Index(3)]
		public bool DetectCollisions { get; set; }
		[Index(4)]
		public float Drag { get; set; }
		[Index(5)]
		public float AngularDrag { get; set; }
		[Index(6)]
		public float Mass { get; set; }
		[Index(7)]
		public float MaxDepenetrationVelocity { get; set; }
		[Index(8)]
		public float MaxAngularVelocity { get; set; }
		[Index(9)]
		public SerializableVector3 AngularVelocity { get; set; }
		[Index(10)]
		public SerializableVector3 CenterOfMass { get; set; }
		[Index(11)]
		public SerializableVector4 InertiaTensorRotation { get; set; }
		[Index(12)]
		public SerializableVector3 InertiaTensor { get; set; }
		[Index(13)]
		public SerializableVector3 Position { get; set; }
		[Index(14)]
		public SerializableVector4 Rotation { get; set; }
		[Index(15)]
		public SerializableVector3 Velocity { get; set; }

		/// <summary>
		/// Vector and rotation values pass through implicit conversions from Unity's Vector3 and
		/// Quaternion into the serializable vector types.
		/// </summary>
		public SerializableRigidBody(Rigidbody rigidbody) {
			//each Rigidbody value is read only once, since every query goes through Unity's native side
			this = default;
			UseGravity = rigidbody.useGravity;
			IsKinematic = rigidbody.isKinematic;
			FreezeRotation = rigidbody.freezeRotation;
			DetectCollisions = rigidbody.detectCollisions;
			Drag = rigidbody.drag;
			AngularDrag = rigidbody.angularDrag;
			Mass = rigidbody.mass;
			MaxDepenetrationVelocity = rigidbody.maxDepenetrationVelocity;
			MaxAngularVelocity = rigidbody.maxAngularVelocity;
			AngularVelocity = rigidbody.angularVelocity;
			CenterOfMass = rigidbody.centerOfMass;
			InertiaTensorRotation = rigidbody.inertiaTensorRotation;
			InertiaTensor = rigidbody.inertiaTensor;
			Position = rigidbody.position;
			Rotation = rigidbody.rotation;
			Velocity = rigidbody.velocity;
		}

		public SerializableRigidBody(bool useGravity, bool isKinematic, bool freezeRotation, bool detectCollisions, float drag, float angularDrag, float mass, float maxDepenetrationVelocity, float maxAngularVelocity, SerializableVector3 angularVelocity, SerializableVector3 centerOfMass, SerializableVector4 inertiaTensorRotation, SerializableVector3 inertiaTensor, SerializableVector3 position, SerializableVector4 rotation, SerializableVector3 velocity) {
			this = default;
			UseGravity = useGravity;
			IsKinematic = isKinematic;
			FreezeRotation = freezeRotation;
			DetectCollisions = detectCollisions;
			Drag = drag;
			AngularDrag = angularDrag;
			Mass = mass;
			MaxDepenetrationVelocity = maxDepenetrationVelocity;
			MaxAngularVelocity = maxAngularVelocity;
			AngularVelocity = angularVelocity;
			CenterOfMass = centerOfMass;
			InertiaTensorRotation = inertiaTensorRotation;
			InertiaTensor = inertiaTensor;
			Position = position;
			Rotation = rotation;
			Velocity = velocity;
		}

		public static implicit operator SerializableRigidBody(Rigidbody rigidbody) {
			return new SerializableRigidBody(rigidbody);
		}

		/// <summary>
		/// Writes every property back in declaration order, converting the serializable vectors to
		/// Unity's Vector3 and Quaternion. Rigidbody is a reference type, so the changes reach the
		/// caller's component.
		/// </summary>
		public void ApplyToRigidbody(ref Rigidbody rigidbody) {
			rigidbody.useGravity = UseGravity;
			rigidbody.isKinematic = IsKinematic;
			rigidbody.freezeRotation = FreezeRotation;
			rigidbody.detectCollisions = DetectCollisions;
			rigidbody.drag = Drag;
			rigidbody.angularDrag = AngularDrag;
			rigidbody.mass = Mass;
			rigidbody.maxDepenetrationVelocity = MaxDepenetrationVelocity;
			rigidbody.maxAngularVelocity = MaxAngularVelocity;
			rigidbody.angularVelocity = AngularVelocity;
			rigidbody.centerOfMass = CenterOfMass;
			rigidbody.inertiaTensorRotation = InertiaTensorRotation;
			rigidbody.inertiaTensor = InertiaTensor;
			rigidbody.position = Position;
			rigidbody.rotation = Rotation;
			rigidbody.velocity = Velocity;
		}

		/// <summary>
		/// Equal when AngularVelocity, CenterOfMass, Position, InertiaTensor, InertiaTensorRotation
		/// and Velocity all match. Rotation, Mass, the drag values, the velocity limits and the
		/// four flags are ignored, so a body that was only turned or made heavier still compares
		/// equal.
		/// </summary>
		public static bool operator ==(SerializableRigidBody rig1, Rigidbody rig2) {
			return (rig1.AngularVelocity == rig2.angularVelocity) && (rig1.CenterOfMass == rig2.centerOfMass) && (rig1.Position == rig2.position) && (rig1.InertiaTensor == rig2.inertiaTensor) && (rig1.InertiaTensorRotation == rig2.inertiaTensorRotation) && (rig1.Velocity == rig2.velocity);
		}
		/// <summary>
		/// True when any of those same six members differs, the mirror of ==.
		/// </summary>
		public static bool operator !=(SerializableRigidBody rig1, Rigidbody rig2) {
			return (rig1.AngularVelocity != rig2.angularVelocity) || (rig1.CenterOfMass != rig2.centerOfMass) || (rig1.Position != rig2.position) || (rig1.InertiaTensor != rig2.inertiaTensor) || (rig1.InertiaTensorRotation != rig2.inertiaTensorRotation) || (rig1.Velocity != rig2.velocity);
		}
	}
}

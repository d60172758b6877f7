// Stands in for the Unity engine (UnityEngine.PhysicsModule): rigidbodies and colliders keep their values and
// simulate nothing (no motion, no collision messages). Physics.RaycastAll is answered for real against the
// enabled colliders' world bounds (axis-aligned boxes).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5,
	}

	public enum CollisionDetectionMode
	{
		Discrete = 0,
		Continuous = 1,
		ContinuousDynamic = 2,
		ContinuousSpeculative = 3,
	}

	public enum QueryTriggerInteraction
	{
		UseGlobal = 0,
		Ignore = 1,
		Collide = 2,
	}

	public struct Ray
	{
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

		public Vector3 GetPoint(float distance) { return origin + m_Direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? EngineHost.LayerNames[layer] ?? "" : ""; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			return Array.IndexOf(EngineHost.LayerNames, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int l_mask = 0;
			foreach (string l_name in layerNames)
			{
				int l_layer = NameToLayer(l_name);
				if (l_layer >= 0)
					l_mask |= 1 << l_layer;
			}
			return l_mask;
		}
	}

	public struct PhysicsScene
	{
	}

	/// <summary>
	/// Only the five-argument RaycastAll is present; Raycast, the other RaycastAll overloads,
	/// SphereCast and OverlapSphere are missing.
	/// </summary>
	public static class Physics
	{

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public static bool autoSimulation { get; set; } = true;

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			Ray l_ray = new Ray(origin, direction);
			List<RaycastHit> l_hits = new List<RaycastHit>();
			foreach (Object l_o in Engine.FindObjects(typeof(Collider)))
			{
				Collider l_c = (Collider)l_o;
				if (!l_c.enabled || (layerMask & (1 << l_c.gameObject.layer)) == 0)
					continue;
				if (l_c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
					continue;
				// A collider that contains the origin is hit at distance 0 with a zero normal,
				// whereas Unity's raycasts skip such colliders.
				if (Intersect(l_ray, l_c.bounds, maxDistance, out float l_distance, out Vector3 l_normal))
					l_hits.Add(new RaycastHit { point = l_ray.GetPoint(l_distance), normal = l_normal, distance = l_distance, collider = l_c });
			}
			return l_hits.ToArray();
		}

		// Slab test of a ray against an axis-aligned box; a ray starting inside hits at distance 0.
		static bool Intersect(Ray ray, Bounds box, float maxDistance, out float distance, out Vector3 normal)
		{
			float l_near = 0f, l_far = maxDistance;
			normal = Vector3.zero;
			Vector3 l_min = box.min, l_max = box.max;
			for (int l_axis = 0; l_axis < 3; l_axis++)
			{
				float l_o = ray.origin[l_axis], l_d = ray.direction[l_axis];
				if (Math.Abs(l_d) < 1E-8f)
				{
					if (l_o < l_min[l_axis] || l_o > l_max[l_axis])
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float l_t1 = (l_min[l_axis] - l_o) / l_d, l_t2 = (l_max[l_axis] - l_o) / l_d;
				float l_sign = -1f;
				if (l_t1 > l_t2)
				{
					float l_tmp = l_t1;
					l_t1 = l_t2;
					l_t2 = l_tmp;
					l_sign = 1f;
				}
				if (l_t1 > l_near)
				{
					l_near = l_t1;
					normal = Vector3.zero;
					normal[l_axis] = l_sign;
				}
				l_far = Math.Min(l_far, l_t2);
				if (l_near > l_far)
				{
					distance = 0f;
					return false;
				}
			}
			distance = l_near;
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public bool detectCollisions { get; set; } = true;
		public float maxAngularVelocity { get; set; } = 7f;
		public float maxDepenetrationVelocity { get; set; } = 1E+32f;
		public Vector3 centerOfMass { get; set; }
		public Vector3 inertiaTensor { get; set; } = Vector3.one;
		public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;
		public CollisionDetectionMode collisionDetectionMode { get; set; }

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		// Changes the velocity the force stands for; the body does not move by itself.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			// The velocity changes at once, even for a kinematic body; Unity applies a force in
			// the next physics step and ignores it on kinematic bodies.
			switch (mode)
			{
				case ForceMode.VelocityChange: velocity += force; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				default: velocity += force * Time.fixedDeltaTime / mass; break;
			}
		}

		/// <summary>
		/// Sets the transform at once; Unity moves the body during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { this.position = position; }
		public void MoveRotation(Quaternion rot) { rotation = rot; }
		public void ResetInertiaTensor() { inertiaTensor = Vector3.one; inertiaTensorRotation = Quaternion.identity; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		protected Bounds WorldBounds(Vector3 center, Vector3 size)
		{
			Vector3 l_scale = transform.lossyScale;
			Vector3 l_size = Vector3.Scale(size, new Vector3(Math.Abs(l_scale.x), Math.Abs(l_scale.y), Math.Abs(l_scale.z)));
			// The size is scaled but not rotated, so a rotated collider keeps its unrotated box,
			// while Unity's bounds enclose the rotated shape.
			return new Bounds(transform.TransformPoint(center), l_size);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds { get { return WorldBounds(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		public override Bounds bounds { get { return WorldBounds(center, Vector3.one * radius * 2f); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;

		public override Bounds bounds
		{
			get
			{
				Vector3 l_size = Vector3.one * radius * 2f;
				// The capsule always lies along the local Y axis; Unity's direction property,
				// which picks X, Y or Z, is missing.
				l_size[1] = Math.Max(height, radius * 2f);
				return WorldBounds(center, l_size);
			}
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
	}

	public class Collision
	{
		public Collider collider { get; set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
	}
}

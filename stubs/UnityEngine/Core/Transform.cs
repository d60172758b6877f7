// Stands in for the Unity engine (UnityEngine.CoreModule): Transform, the parent/child hierarchy with local and
// world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized]
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		[SerializeField]
		Vector3 m_LocalPosition = Vector3.zero;
		[SerializeField]
		Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField]
		Vector3 m_LocalScale = Vector3.one;

		protected Transform() { }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			// The scale here is the product of the local scales up the chain, and rotation is
			// never taken into account. Unity derives lossyScale from the world matrix, so under
			// rotated, non-uniformly scaled parents the two give different results.
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 l_p = rotation * Vector3.Scale(lossyScale, position);
			return this.position + l_p;
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 l_p = Quaternion.Inverse(rotation) * (position - this.position);
			Vector3 l_s = lossyScale;
			return new Vector3(Div(l_p.x, l_s.x), Div(l_p.y, l_s.y), Div(l_p.z, l_s.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 l_dir = worldPosition - position;
			if (l_dir.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(l_dir, worldUp);
		}

		// Hierarchy ---------------------------------------------------------------------------------------------------
		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform l_t = this;
				while (l_t.m_Parent != null)
					l_t = l_t.m_Parent;
				return l_t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent)
				return;
			for (Transform l_t = parent; l_t != null; l_t = l_t.m_Parent)
				if (l_t == this)
					return;
			Vector3 l_pos = position;
			Quaternion l_rot = rotation;
			Vector3 l_scale = lossyScale;
			Engine.Reparent(this, parent);
			if (worldPositionStays)
			{
				position = l_pos;
				rotation = l_rot;
				Vector3 l_ps = parent == null ? Vector3.one : parent.lossyScale;
				m_LocalScale = new Vector3(Div(l_scale.x, l_ps.x), Div(l_scale.y, l_ps.y), Div(l_scale.z, l_ps.z));
			}
		}

		public Transform GetChild(int index) { return m_Children[index]; }

		// Finds a child by name, or a descendant by a path "a/b/c"; inactive children are found too.
		public Transform Find(string n)
		{
			Transform l_t = this;
			foreach (string l_part in n.Split('/'))
			{
				if (l_part.Length == 0)
					continue;
				Transform l_next = null;
				foreach (Transform l_child in l_t.m_Children)
				{
					if (l_child.name == l_part)
					{
						l_next = l_child;
						break;
					}
				}
				if (l_next == null)
					return null;
				l_t = l_next;
			}
			return l_t;
		}

		/// <summary>
		/// Enumeration walks a copy of the child list, so children added, removed or reparented
		/// during a foreach are not seen. Unity's enumerator reads the live hierarchy by index
		/// through GetChild.
		/// </summary>
		public IEnumerator GetEnumerator() { return new List<Transform>(m_Children).GetEnumerator(); }
	}
}

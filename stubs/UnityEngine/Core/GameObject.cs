// Stands in for the Unity engine (UnityEngine.CoreModule): GameObject, the holder of components in a scene.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Holds a game object's components, transform, scene and active flag, and answers component,
	/// name and tag lookups by walking its component list and transform tree while skipping
	/// destroyed components; creation, added components and activation changes are handed to
	/// Engine.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal SceneData m_Scene;      // set on root objects that live in a scene; null for assets (prefabs)
		internal bool m_ActiveSelf = true;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Engine.InitGameObject(this, Engine.SceneForNewObjects());
			foreach (Type l_type in components)
				AddComponent(l_type);
		}

		internal GameObject(string name, SceneData scene)
		{
			this.name = name;
			Engine.InitGameObject(this, scene);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }

		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, where setting a tag that is
		/// not defined in the project throws.
		/// </summary>
		public string tag
		{
			get { return m_Tag; }
			set { m_Tag = value; }
		}

		public bool CompareTag(string tag) { return m_Tag == tag; }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf)
					return false;
				Transform l_parent = m_Transform.m_Parent;
				return l_parent == null || l_parent.gameObject.activeInHierarchy;
			}
		}

		public Scene scene { get { return new Scene(Engine.SceneOf(this)); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed)
				return;
			bool l_was = Engine.IsLive(this);
			m_ActiveSelf = value;
			bool l_is = Engine.IsLive(this);
			if (l_was != l_is)
				Engine.ActivationChanged(this, l_is);
		}

		// Components ------------------------------------------------------------------------------------------------
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component l_c in m_Components)
				if (!l_c.m_Destroyed && type.IsInstanceOfType(l_c))
					return l_c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> l_list = new List<T>();
			GetComponents(typeof(T), l_list);
			return l_list.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> l_list = new List<Component>();
			GetComponents(type, l_list);
			return l_list.ToArray();
		}

		internal void GetComponents<T>(Type type, List<T> result)
		{
			foreach (Component l_c in m_Components)
				if (!l_c.m_Destroyed && type.IsInstanceOfType(l_c))
					result.Add((T)(object)l_c);
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] l_all = GetComponentsInChildren<T>(includeInactive);
			return l_all.Length > 0 ? l_all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> l_list = new List<T>();
			CollectInChildren(this, includeInactive, l_list);
			return l_list.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			go.GetComponents(typeof(T), result);
			foreach (Transform l_child in go.m_Transform.m_Children)
				CollectInChildren(l_child.gameObject, includeInactive, result);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform l_t = m_Transform; l_t != null; l_t = l_t.m_Parent)
			{
				if (!l_t.gameObject.activeInHierarchy)
					continue;
				Component l_c = l_t.gameObject.GetComponent(typeof(T));
				if (l_c != null)
					return (T)(object)l_c;
			}
			return default(T);
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> l_list = new List<T>();
			for (Transform l_t = m_Transform; l_t != null; l_t = l_t.m_Parent)
				if (includeInactive || l_t.gameObject.activeInHierarchy)
					l_t.gameObject.GetComponents(typeof(T), l_list);
			return l_list.ToArray();
		}

		// A cube, sphere, ... with a mesh filter, a renderer and the fitting collider.
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject l_go = new GameObject(type.ToString());
			l_go.AddComponent<MeshFilter>();
			l_go.AddComponent<MeshRenderer>();
			switch (type)
			{
				case PrimitiveType.Sphere: l_go.AddComponent<SphereCollider>(); break;
				case PrimitiveType.Capsule:
				case PrimitiveType.Cylinder: l_go.AddComponent<CapsuleCollider>(); break;
				// Plane and Quad get a BoxCollider of zero thickness in this stub, unlike Unity,
				// which gives them a MeshCollider.
				case PrimitiveType.Plane: l_go.AddComponent<BoxCollider>().size = new Vector3(10f, 0f, 10f); break;
				case PrimitiveType.Quad: l_go.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0f); break;
				default: l_go.AddComponent<BoxCollider>(); break;
			}
			return l_go;
		}

		// Find ------------------------------------------------------------------------------------------------------
		// Finds an active object by name, or by a path "a/b/c" from a root object.
		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			if (name.Contains("/"))
			{
				string l_path = name.TrimStart('/');
				int l_slash = l_path.IndexOf('/');
				string l_rootName = l_slash < 0 ? l_path : l_path.Substring(0, l_slash);
				foreach (GameObject l_root in Engine.LiveRoots())
				{
					if (l_root.name != l_rootName || !l_root.activeInHierarchy)
						continue;
					Transform l_found = l_slash < 0 ? l_root.transform : l_root.transform.Find(l_path.Substring(l_slash + 1));
					if (l_found != null && l_found.gameObject.activeInHierarchy)
						return l_found.gameObject;
				}
				return null;
			}
			foreach (GameObject l_go in Engine.LiveObjects(false))
				if (l_go.name == name)
					return l_go;
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject l_go in Engine.LiveObjects(false))
				if (l_go.m_Tag == tag)
					return l_go;
			return null;
		}
	}
}

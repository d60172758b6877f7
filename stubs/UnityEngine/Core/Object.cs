// Stands in for the Unity engine (UnityEngine.CoreModule): Object, the base of every engine object.
// A destroyed object compares equal to null and converts to false, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Lacks Unity's GetInstanceID and hideFlags; the instance ID here only feeds GetHashCode.
	/// </summary>
	public class Object
	{
		static int s_NextInstanceID;

		internal bool m_Destroyed;
		internal bool m_DestroyPending;
		readonly int m_InstanceID = ++s_NextInstanceID;
		string m_Name = "";

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value ?? ""; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object l_o ? this == l_o : other == null && !IsAlive(this); }
		public override int GetHashCode() { return m_InstanceID; }

		static bool IsAlive(Object o) { return (object)o != null && !o.m_Destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool l_xAlive = IsAlive(x), l_yAlive = IsAlive(y);
			if (!l_xAlive || !l_yAlive)
				return !l_xAlive && !l_yAlive;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return IsAlive(exists); }

		// Instantiate -------------------------------------------------------------------------------------------
		public static Object Instantiate(Object original) { return Engine.Clone(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Engine.Clone(original, parent, instantiateInWorldSpace, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, null, true, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Clone(original, parent, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.Clone(original, parent, worldPositionStays, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, true, position, rotation); }

		// Destroy -----------------------------------------------------------------------------------------------
		// Destroy takes effect at the end of the current frame (or after t seconds); DestroyImmediate at once.
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj))
				return;
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored, so this acts like the one-argument form; Unity refuses
		/// to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject l_go = target as GameObject ?? (target as Component)?.gameObject;
			if (l_go != null)
				Engine.KeepOnLoad(l_go);
		}

		// Find ----------------------------------------------------------------------------------------------------
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> l_list = new List<T>();
			foreach (Object l_o in Engine.FindObjects(typeof(T)))
				l_list.Add((T)l_o);
			return l_list.ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object l_o in Engine.FindObjects(type))
				return l_o;
			return null;
		}

		public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Engine.FindObjects(type)).ToArray(); }
	}
}

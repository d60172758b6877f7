// Stands in for the Unity engine (UnityEngine.CoreModule, UnityEngine.Events): UnityAction and UnityEvent, a list
// of listeners that Invoke calls in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> m_Listeners = new List<Delegate>();

		public void RemoveAllListeners() { m_Listeners.Clear(); }

		protected void AddDelegate(Delegate call) { m_Listeners.Add(call); }
		/// <summary>
		/// Only the last matching entry is removed, so a listener added twice still runs once.
		/// Unity's RemoveListener drops every matching runtime call.
		/// </summary>
		protected void RemoveDelegate(Delegate call) { int l_i = m_Listeners.LastIndexOf(call); if (l_i >= 0) m_Listeners.RemoveAt(l_i); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddDelegate(call); }
		public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

		public void Invoke()
		{
			foreach (UnityAction l_call in m_Listeners.ToArray())
				l_call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> l_call in m_Listeners.ToArray())
				l_call(arg0);
		}
	}
}

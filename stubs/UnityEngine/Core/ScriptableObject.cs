// Stands in for the Unity engine (UnityEngine.CoreModule): ScriptableObject.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Creates the object, then sends it Awake and then OnEnable.
	/// </summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject l_so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.SendMessageTo(l_so, "Awake");
			Engine.SendMessageTo(l_so, "OnEnable");
			return l_so;
		}
	}
}

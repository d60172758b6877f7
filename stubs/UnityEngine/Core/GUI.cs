// Stands in for the Unity engine (UnityEngine.IMGUIModule, AndroidJNIModule): the immediate-mode GUI and the
// Android Java bridge. Nothing is drawn (buttons are never pressed). The Java bridge stands in for the device the
// game's Android code calls: an Intent keeps its action, type and extras (Intent.createChooser wraps one), the
// activity's startActivity records the intent in EngineHost.StartedActivities, SystemClock.elapsedRealtime is the
// machine's uptime; any other class, field or method answers default values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// The GUI's input event; the game only names it in a using alias.
	public sealed class Event
	{
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle horizontalSlider { get; set; } = new GUIStyle();
		public GUIStyle horizontalSliderThumb { get; set; } = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public class GUILayout
	{
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
		public static void Space(float pixels) { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
	}

	public sealed class GUIText : Behaviour
	{
		public string text { get; set; }
		public Material material { get; set; } = new Material((Shader)null);
	}

	public class AndroidJavaObject
	{
		const string Intent = "android.content.Intent";

		// The Intent's constants the game reads.
		static readonly Dictionary<string, string> s_Statics = new Dictionary<string, string>
		{
			{ Intent + ".ACTION_SEND", "android.intent.action.SEND" },
			{ Intent + ".EXTRA_SUBJECT", "android.intent.extra.SUBJECT" },
			{ Intent + ".EXTRA_TITLE", "android.intent.extra.TITLE" },
			{ Intent + ".EXTRA_TEXT", "android.intent.extra.TEXT" },
		};

		readonly string m_ClassName;
		string m_Action;
		string m_Type;
		readonly List<KeyValuePair<string, object>> m_Extras = new List<KeyValuePair<string, object>>();

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			if (m_ClassName == Intent)
			{
				switch (methodName)
				{
					case "setAction":
						m_Action = (string)args[0];
						return (T)(object)this;
					case "setType":
						m_Type = (string)args[0];
						return (T)(object)this;
					case "putExtra":
						m_Extras.Add(new KeyValuePair<string, object>((string)args[0], args[1]));
						return (T)(object)this;
				}
			}
			return default(T);
		}

		public void Call(string methodName, params object[] args)
		{
			if (m_ClassName == "android.app.Activity" && methodName == "startActivity")
			{
				EngineHost.StartedActivities.Add(args[0]);
			}
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (m_ClassName == Intent && methodName == "createChooser")
			{
				var l_chooser = new AndroidJavaObject(Intent) { m_Action = "android.intent.action.CHOOSER" };
				l_chooser.m_Extras.Add(new KeyValuePair<string, object>("android.intent.extra.INTENT", args[0]));
				l_chooser.m_Extras.Add(new KeyValuePair<string, object>("android.intent.extra.TITLE", args[1]));
				return (T)(object)l_chooser;
			}
			if (m_ClassName == "android.os.SystemClock" && methodName == "elapsedRealtime")
			{
				return (T)(object)Environment.TickCount64;
			}
			return default(T);
		}

		public T GetStatic<T>(string fieldName)
		{
			if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
			{
				return (T)(object)new AndroidJavaObject("android.app.Activity");
			}
			return s_Statics.TryGetValue(m_ClassName + "." + fieldName, out string l_value) ? (T)(object)l_value : default(T);
		}

		// An Intent as Android prints one: Intent { act=... typ=... (has extras) }, here with its extras spelled out.
		public override string ToString()
		{
			if (m_ClassName != Intent)
			{
				return m_ClassName;
			}
			return "Intent { act=" + m_Action + (m_Type != null ? " typ=" + m_Type : "")
				+ string.Concat(m_Extras.Select(e => " " + e.Key + "=" + e.Value)) + " }";
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

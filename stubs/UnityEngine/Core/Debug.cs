// Stands in for the Unity engine (UnityEngine.CoreModule): Debug, writing the log to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get { return EngineHost.IsDebugBuild; } }

		public static void Log(object message) { Write("Log", message); }
		/// <summary>
		/// Context is ignored here; Unity uses it to select that object from the Editor console.
		/// </summary>
		public static void Log(object message, Object context) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogError(object message, Object context) { Write("Error", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception", exception); }

		public static void Assert(bool condition)
		{
			if (!condition)
				Write("Assert", "Assertion failed");
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
				Write("Assert", message);
		}

		/// <summary>
		/// Draws nothing here; Unity draws these lines in the Editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		static void Write(string kind, object message)
		{
			string l_text = message == null ? "Null" : message.ToString();
			if (kind != "Log" && kind != "Warning")
				lock (EngineHost.Errors)
					EngineHost.Errors.Add(kind + ": " + l_text);
			if (EngineHost.LogToConsole)
				Console.WriteLine("[" + kind + "] " + l_text);
		}
	}
}

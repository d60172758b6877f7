// Stands in for the Unity engine (UnityEngine.CoreModule): Time, advanced by the player loop (EngineHost.Step).
namespace UnityEngine
{
	/// <summary>
	/// Advance adds each frame's step to the scaled and unscaled clocks, so realtimeSinceStartup is
	/// the sum of the steps, not wall-clock time as in Unity.
	/// </summary>
	public class Time
	{
		internal static float s_Time;
		internal static float s_UnscaledTime;
		internal static float s_DeltaTime;
		internal static float s_UnscaledDeltaTime;
		internal static float s_FixedTime;
		internal static bool s_InFixedTimeStep;
		internal static int s_FrameCount;

		public static float time { get { return s_InFixedTimeStep ? s_FixedTime : s_Time; } }
		public static float unscaledTime { get { return s_UnscaledTime; } }
		public static float deltaTime { get { return s_InFixedTimeStep ? fixedDeltaTime : s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static float fixedTime { get { return s_FixedTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
		public static int frameCount { get { return s_FrameCount; } }

		internal static void Advance(float deltaTime)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = deltaTime;
			s_UnscaledTime += deltaTime;
			s_DeltaTime = deltaTime * timeScale;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_DeltaTime = s_UnscaledDeltaTime = s_FixedTime = 0f;
			s_InFixedTimeStep = false;
			s_FrameCount = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}
}

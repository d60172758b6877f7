// Stands in for the Unity engine (UnityEngine.CoreModule): Screen, SystemInfo and their types. The screen's size
// is EngineHost.ScreenWidth x EngineHost.ScreenHeight.
using System;

namespace UnityEngine
{
	/// <summary>
	/// safeArea is always the whole screen, orientation and sleepTimeout only store what is set,
	/// and deviceModel gives the OS version string.
	/// </summary>
	public enum ScreenOrientation
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get { return EngineHost.ScreenWidth; } }
		public static int height { get { return EngineHost.ScreenHeight; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}

	public static class SystemInfo
	{
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return Environment.OSVersion.VersionString; } }
	}
}

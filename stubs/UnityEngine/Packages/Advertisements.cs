// Stands in for Unity Ads (package com.unity.ads, UnityEngine.Advertisements). No ad is ever shown: this platform
// is not supported, no placement is ready, and Show answers Failed (no fill) to its callback.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed = 0,
		Skipped = 1,
		Finished = 2,
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return false; } }
		public static bool isShowing { get { return false; } }
		public static bool debugMode { get; set; }

		public static void Initialize(string gameId, bool testMode) { }

		public static bool IsReady(string placementId) { return false; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			showOptions?.resultCallback?.Invoke(ShowResult.Failed);
		}
	}
}

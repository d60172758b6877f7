// Stands in for the Google Analytics Plugin for Unity (global GoogleAnalyticsV4): no hit leaves the machine; each event
// is written to the log with Debug.Log.
using UnityEngine;

public class GoogleAnalyticsV4
{
	private static readonly GoogleAnalyticsV4 s_instance = new GoogleAnalyticsV4();

	public static GoogleAnalyticsV4 getInstance()
	{
		return s_instance;
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("Analytics event: category=" + eventCategory + " action=" + eventAction + " label=" + eventLabel + " value=" + value);
	}
}

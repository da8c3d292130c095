/*
 * Each event goes to Unity Analytics as a custom event with its parameters through LogEvent; the
 * other two event methods only forward to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

// Sends the game's events to Unity Analytics.
public class AnalyticsService : MonoBehaviour
{

	public static AnalyticsService Instance { get; private set; }

	public AnalyticsService()
	{
		Instance = this;
	}

	public static AnalyticsService GetInstance() { return Instance; }

	public void LogEvent(string eventName, IDictionary<string, object> parameters)
	{
		AnalyticsResult result = Analytics.CustomEvent(eventName, parameters);
		// Any result but Ok is only logged as a warning; the event is not retried and the caller
		// is not told.
		if (result != AnalyticsResult.Ok) Debug.LogWarningFormat("Analytics event {0} not sent: {1}", eventName, result);
	}

	public void TrackEvent(string eventName, IDictionary<string, object> parameters) { LogEvent(eventName, parameters); }
	public void MatchStatsEvent(string eventName, IDictionary<string, object> parameters) { LogEvent(eventName, parameters); }
}

// Stand-in for Unity Analytics (UnityEngine.Analytics): a custom event is written to the log instead of being sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{

	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	public static class Analytics
	{
		public static bool enabled = true;

		/// <summary>
		/// No item-count or size limits are checked here, unlike Unity Analytics.
		/// </summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (!enabled) return AnalyticsResult.AnalyticsDisabled;
			if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
			var fields = new List<string>();
			if (eventData != null)
				foreach (KeyValuePair<string, object> pair in eventData) fields.Add(pair.Key + "=" + pair.Value);
			Debug.Log("[Analytics] " + customEventName + " {" + string.Join(", ", fields) + "}");
			return AnalyticsResult.Ok;
		}
	}
}

// Stand-in for Unity Ads (UnityEngine.Advertisements): it initializes, but never has an ad ready; showing one fails at once.
using System;

namespace UnityEngine.Advertisements
{

	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return Application.isMobilePlatform; } }
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			// Initialization completes at once here, while Unity Ads finishes it asynchronously.
			isInitialized = true;
			Debug.LogFormat("[Ads] initialized (game {0}, test mode {1})", gameId, testMode);
		}

		public static bool IsReady(string placementId) { return false; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.LogFormat("[Ads] no ad to show for placement {0}", placementId);
			if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Failed);
		}
	}
}

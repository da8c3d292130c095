// Stand-in for the In-App Browser plugin (a web view over the game, iOS and Android only)
using UnityEngine;

public static class InAppBrowser
{

	public class DisplayOptions
	{
		public string pageTitle;
		public string backButtonText;
		public string barBackgroundColor;
		public string textColor;
		public string buttonColor;
		public bool displayURLAsPageTitle;
		public bool hidesHistoryButtons;
		public bool hidesBackButton;
		public bool hidesTopBar;
	}

	public static string OpenedURL { get; private set; }

	public static void OpenURL(string URL, DisplayOptions displayOptions)
	{
		OpenedURL = URL;
		Debug.LogFormat("[InAppBrowser] open {0}", URL);
	}

	public static void ExecuteJS(string JSCommand)
	{
		if (OpenedURL != null) Debug.LogFormat("[InAppBrowser] run script on {0}: {1}", OpenedURL, JSCommand);
	}
}

/*
 * Opens a page in the mobile in-app browser, turning the game's display settings into the plugin's
 * options.
 */
using UnityEngine;

// The in-game web browser (the In-App Browser plugin, on mobiles).
public static class WebBrowserBridge
{

	public class BrowserSettings
	{
		public string Title;
		public string BackButtonText;
		public string BackgroundColor;
		public string TextColor;
		public string ButtonColor;
		public bool ShowAddressBar;
		public bool ShowNavigationButtons;
		public bool ShowBackButton;
		public bool FullScreen;
	}

	/// <summary>
	/// True only on mobile platforms; Open does not check it.
	/// </summary>
	public static bool IsSupported() { return Application.isMobilePlatform; }

	public static void Open(string url, BrowserSettings settings)
	{
		// The show flags become hide flags; the top bar is hidden only in full screen without a
		// back button.
		InAppBrowser.OpenURL(url, new InAppBrowser.DisplayOptions
		{
			pageTitle = settings.Title,
			backButtonText = settings.BackButtonText,
			barBackgroundColor = settings.BackgroundColor,
			textColor = settings.TextColor,
			buttonColor = settings.ButtonColor,
			displayURLAsPageTitle = settings.ShowAddressBar,
			hidesHistoryButtons = !settings.ShowNavigationButtons,
			hidesBackButton = !settings.ShowBackButton,
			hidesTopBar = settings.FullScreen && !settings.ShowBackButton
		});
	}

	/// <summary>
	/// Passes the script to the plugin as is.
	/// </summary>
	public static void ExecuteJavaScript(string script) { InAppBrowser.ExecuteJS(script); }
}

/*
 * Sends every game-server request and turns each reply into client state, dialogs and callbacks.
 * SendRequest adds a fixed set of client and progress parameters to the caller's parameters and
 * sends them through the DialogSystem base. It expects a ServerResponse<T> envelope, which
 * ResponseHandler copies into PageCache, shared config, unlock records and announcement dialogs
 * before handing Data to the caller. Errors go first to the caller's own handler and then to
 * HandleRequestError, which maps server error codes to dialogs. The account flow chains dialogs
 * from disclaimer to name input, login or registration, then security code or email, sharing
 * accountFlowActive and inputCancelAction, while small handler classes keep the entered values so
 * retries can reopen inputs prefilled.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GameServerController : DialogSystem
{
	
	/// <summary>
	/// The constructor sets this, so it points at the most recently constructed controller.
	/// GetCurrentInstance and GetSharedInstance both return this same value.
	/// </summary>
	public static GameServerController Instance
	{
		get;
		private set;
	}

	/// <summary>
	/// Registers itself as the static Instance. AnnouncementClosure.AnswerSurvey sends through
	/// Instance rather than through its captured handler.
	/// </summary>
	public GameServerController()
	{
		GameServerController.Instance = this;
	}

	public static GameServerController GetCurrentInstance()
	{
		return GameServerController.Instance;
	}

	public static GameServerController GetSharedInstance()
	{
		return GameServerController.Instance;
	}

	
	/// <summary>
	/// Installed as inputCancelAction by ShowPlayerAccountRequiredDisclaimer, so cancelling a name
	/// or security-code input ends the account flow and lets a later PlayerNotFound error show the
	/// disclaimer again.
	/// </summary>
	private void ClearAccountFlow()
	{
		this.accountFlowActive = false;
	}

	
	/// <summary>
	/// Fills the "v" parameter of the URL with the server version from the game config.
	/// GetServerUrl, GetStatsUrl and GetTournamentUrl all pass through here, so every server and
	/// website URL carries the same version.
	/// </summary>
	private string InsertServerVersion(string url)
	{
		string serverVersion = SharedConfigManager.Instance.GameConfig.ServerVersion;
		return StringUtil.ReplaceParameter(url, "v", serverVersion);
	}

	
	/// <summary>
	/// Submit callback of the register name input. The handler object keeps the typed name so a
	/// duplicate-name error can reopen the input with it prefilled, and success moves on to the
	/// email disclaimer.
	/// </summary>
	private void RegisterPlayer(string playerName)
	{
		GameServerController.RegisterFlowHandlers handlers = new GameServerController.RegisterFlowHandlers();
		handlers.playerName = playerName;
		handlers.controller = this;
		this.SendRequest<string>(GameServerController.RegisterService, new Dictionary<string, object>
		{
			{
				"playerName",
				handlers.playerName
			}
		}, new Action<string>(handlers.OnRegistered), new Func<DialogSystem.ResponseCode, string, bool, bool>(handlers.HandleRegisterError), null, null, true, -1f, true);
	}

	
	/// <summary>
	/// After the optional customHandler, every path returns true, so callers can treat the error as
	/// handled. If customHandler returns true, none of the default dialogs are shown. For example,
	/// a login "IPN" error is consumed by LoginErrorHandlers, while a login "BN" error falls
	/// through to the banned dialog here.
	/// </summary>
	private bool HandleRequestError(DialogSystem.ResponseCode responseCode, string errorCode, bool showDialog, Func<DialogSystem.ResponseCode, string, bool, bool> customHandler = null)
	{
		if (customHandler != null && customHandler(responseCode, errorCode, showDialog))
		{
			return true;
		}
		switch (responseCode)
		{
		case DialogSystem.ResponseCode.ServerError:
			if (errorCode != null)
			{
				// The code-to-case table is static and built lazily on the first server error that
				// carries a code, and then it is reused. PlayerIdError, DeviceIdError and
				// WrongPasswordError all map to case 3, so they share one authentication dialog.
				if (GameServerController.errorCodeIndices == null)
				{
					GameServerController.errorCodeIndices = new Dictionary<string, int>(10)
					{
						{
							GameServerController.InvalidParameterError,
							0
						},
						{
							GameServerController.GameVersionError,
							1
						},
						{
							GameServerController.MaintenanceError,
							2
						},
						{
							GameServerController.PlayerIdError,
							3
						},
						{
							GameServerController.DeviceIdError,
							3
						},
						{
							GameServerController.WrongPasswordError,
							3
						},
						{
							GameServerController.BannedError,
							4
						},
						{
							GameServerController.PlayerNotFoundError,
							5
						},
						{
							GameServerController.PlayerConnectedError,
							6
						},
						{
							GameServerController.FakePurchaseError,
							7
						}
					};
				}
				int index;
				// Codes missing from the table, such as "DPN" when no custom handler caught it,
				// skip the inner switch and end at UnknownConnectionError below.
				if (GameServerController.errorCodeIndices.TryGetValue(errorCode, out index))
				{
					switch (index)
					{
					case 0:
						if (showDialog)
						{
							DialogService.GetInstance().Show("Common", "InvalidParameterError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
						}
						return true;
					// SaveGameVersion runs even when showDialog is false. Only the
					// unsupported-version check is tied to showDialog, and its result is not used
					// here.
					case 1:
						MatchResultReporter.Instance.SaveGameVersion();
						if (showDialog)
						{
							MatchResultReporter.Instance.IsGameVersionUnsupported();
						}
						return true;
					case 2:
						if (showDialog)
						{
							DialogService.GetInstance().Show("Common", "MaintenanceModeError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
						}
						return true;
					case 3:
						if (showDialog)
						{
							DialogService.GetInstance().Show("Common", "AuthenticationError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
						}
						return true;
					case 4:
						if (showDialog)
						{
							DialogService.GetInstance().Show("Common", "PlayerBannedError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
						}
						return true;
					// PlayerNotFound opens the account-required disclaimer, but not while an
					// account flow is already active, so repeated failing requests do not stack
					// disclaimers.
					case 5:
						if (showDialog && !this.accountFlowActive)
						{
							this.ShowPlayerAccountRequiredDisclaimer();
						}
						return true;
					case 6:
						if (showDialog)
						{
							DialogService.GetInstance().Show("Common", "PlayerAlreadyConnectedError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
						}
						return true;
					case 7:
						if (showDialog)
						{
							DialogService.GetInstance().Show("Unlock", "FakeIAPError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
						}
						return true;
					}
				}
			}
			// Reached when a server error has a null code or a code absent from the table.
			if (showDialog)
			{
				DialogService.GetInstance().Show("Common", "UnknownConnectionError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
			}
			return true;
		case DialogSystem.ResponseCode.RequestTimeout:
			if (showDialog)
			{
				DialogService.GetInstance().Show("Common", "ConnectionTimeoutError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
			}
			return true;
		case DialogSystem.ResponseCode.ClientError:
			if (showDialog)
			{
				DialogService.GetInstance().Show("Common", "RequestError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
			}
			return true;
		// A cancelled request is reported as handled with no dialog at all.
		case DialogSystem.ResponseCode.Cancelled:
			return true;
		default:
			if (showDialog)
			{
				DialogService.GetInstance().Show("Common", "UnknownRequestError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
			}
			return true;
		}
	}

	
	/// <summary>
	/// The cancel action is whatever inputCancelAction holds at that moment. That is
	/// ClearAccountFlow when opened from the account-required disclaimer.
	/// </summary>
	private void ShowRegisterPlayerNameInput(string defaultText)
	{
		this.ShowPlayerNameInput("Account", "RegisterPlayerNameInput", new Action<string>(this.RegisterPlayer), this.inputCancelAction, defaultText);
	}

	
	public void ShowAlternateEmailInput(string defaultText = null, bool isRequired = false)
	{
		DialogManager.GetInstance().ShowInput("WIPLanguageDisclaimer", "Draw", null, null, defaultText, (!isRequired) ? 0 : 7, -137, new Action<string>(this.SetEmail), delegate
		{
		}, null, null, null, null, "LockedFinalStage_TooltipDescription", "MPL", InputField.LineType.MultiLineSubmit, 1678f, 1370f, InputField.ContentType.Autocorrected, null, null, null);
	}

	
	/// <summary>
	/// Shown after a successful registration. Confirming opens the optional email input.
	/// </summary>
	public void ShowEmailRequiredDisclaimer()
	{
		DialogService.GetInstance().Show("Account", "EmailRequiredDisclaimer", null, null, new Action(this.OpenEmailInput), null, true, null, TextAnchor.MiddleLeft, false, DialogService.DialogStyle.Default, null, null, null, null);
	}

	
	/// <summary>
	/// Settings for the in-game web browser: full screen, dark background, a back button, and no
	/// address bar or navigation buttons.
	/// </summary>
	protected override WebBrowserBridge.BrowserSettings GetBrowserSettings()
	{
		return new WebBrowserBridge.BrowserSettings
		{
			Title = "In-game browser",
			BackButtonText = "< BACK TO GAME",
			BackgroundColor = "#111111",
			TextColor = "#ffffff",
			ButtonColor = "#ffffff",
			ShowAddressBar = false,
			ShowNavigationButtons = false,
			ShowBackButton = true,
			FullScreen = true
		};
	}

	/// <summary>
	/// Takes the base class URL and inserts the server version into it.
	/// </summary>
	protected override string GetServerUrl()
	{
		string url = base.GetServerUrl();
		return this.InsertServerVersion(url);
	}

	protected override WebBrowserBridge.BrowserSettings GetDefaultBrowserSettings()
	{
		return new WebBrowserBridge.BrowserSettings
		{
			Title = "SCM",
			BackButtonText = "Alpha 12 migration",
			BackgroundColor = "?",
			TextColor = "Multiplayer",
			ButtonColor = "Windowed",
			ShowAddressBar = false,
			ShowNavigationButtons = false,
			ShowBackButton = false,
			FullScreen = true
		};
	}

	public void ShowEmailInput(string defaultText = null, bool isRequired = false)
	{
		DialogManager.GetInstance().ShowInput("Account", "EmailInput", null, null, defaultText, (!isRequired) ? 0 : 5, 254, new Action<string>(this.SetEmail), delegate
		{
		}, null, null, null, null, "^[a-zA-Z0-9_.+-]+@[a-zA-Z0-9-]+\\.[a-zA-Z0-9-.]+$", "Invalid e-mail format", InputField.LineType.SingleLine, -1f, -1f, InputField.ContentType.Standard, null, null, null);
	}

	public string GetSelectedMissionStatsUrl(Match.GameMode gameMode, int chapter, int level)
	{
		string url = this.GetStatsUrl("Selected");
		url = StringUtil.ReplaceParameter(url, "Multiplayer/Mission", EnumConverter.ToInt<Match.GameMode>(gameMode).ToString());
		url = StringUtil.ReplaceParameter(url, "{0}UnlockButton_Description", chapter.ToString());
		url = StringUtil.ReplaceParameter(url, "Unlock", level.ToString());
		return url;
	}

	/// <summary>
	/// Register and login both open their name inputs through here, so they share the same limits
	/// and character list.
	/// </summary>
	private void ShowPlayerNameInput(string title, string message, Action<string> onSubmit, Action onCancel = null, string defaultText = null)
	{
		DialogManager.GetInstance().ShowInput(title, message, null, null, defaultText, 3, 16, onSubmit, onCancel, null, null, "'\"<>/\\:☆★✪≛⋆⍟⍣★☆✡✦✧✫✬✯✰✴✵✶✷✸✹❂⭐⭑⭒🌟🌠🔯", null, null, null, InputField.LineType.SingleLine, -1f, -1f, InputField.ContentType.Standard, null, null, null);
	}

	/// <summary>
	/// Confirming the disclaimer opens the optional email input.
	/// </summary>
	public void ShowAlphaDisclaimer()
	{
		DialogService.GetInstance().Show("Multiplayer", "AlphaDisclaimerMessageWatchCount", null, null, new Action(this.OpenEmailInput), null, true, null, TextAnchor.UpperCenter, false, DialogService.DialogStyle.Default, null, null, null, null);
	}

	/// <summary>
	/// The path is appended to tournamentWebsiteURL as-is, so it must carry its own separators. The
	/// version is inserted after the concatenation, so a "v" parameter in either part is filled.
	/// </summary>
	public string GetTournamentUrl(string path)
	{
		string url = this.tournamentWebsiteURL;
		url += path;
		url = this.InsertServerVersion(url);
		return url;
	}

	/// <summary>
	/// RetryLogin calls this with the rejected name so the user can edit it, while the
	/// parameterless overload opens it empty.
	/// </summary>
	private void ShowLoginPlayerNameInput(string defaultText)
	{
		this.ShowPlayerNameInput("Account", "LoginPlayerNameInput", new Action<string>(this.LoginPlayer), this.inputCancelAction, defaultText);
	}

	/// <summary>
	/// A successful login request does not sign in yet. Its success callback only opens the
	/// security-code input for the same name, and CheckSecurityCode completes the login.
	/// </summary>
	private void LoginPlayer(string playerName)
	{
		GameServerController.LoginErrorHandlers handlers = new GameServerController.LoginErrorHandlers();
		handlers.playerName = playerName;
		handlers.controller = this;
		this.SendRequest<string>(GameServerController.LoginService, new Dictionary<string, object>
		{
			{
				"playerName",
				handlers.playerName
			}
		}, new Action<string>(handlers.OnLoginResponse), new Func<DialogSystem.ResponseCode, string, bool, bool>(handlers.HandleLoginError), "Account/Loading", "ConnectingToAccount", true, -1f, true);
	}

	/// <summary>
	/// Parameterless wrapper used as the confirm Action of several disclaimers. It always opens the
	/// email input as not required.
	/// </summary>
	private void OpenEmailInput()
	{
		this.ShowEmailInput(null, false);
	}

	/// <summary>
	/// Confirming leads to ChangeAccount, which opens the login name input.
	/// </summary>
	public void ShowChangeAccountDisclaimer()
	{
		DialogService.GetInstance().Show("Account", "ChangeAccountDisclaimer", null, null, new Action(this.ChangeAccount), null, true, null, TextAnchor.MiddleLeft, false, DialogService.DialogStyle.Confirmation, null, null, null, null);
	}

	/// <summary>
	/// The caller's dictionary, or a new one when null, is filled in place with the common keys.
	/// Because Dictionary.Add throws on a duplicate key, callers must not use any of the reserved
	/// parameter keys themselves. onSuccess and errorHandler are stored in a ResponseHandler and
	/// not passed on directly.
	/// </summary>
	public override void SendRequest<T>(string service, Dictionary<string, object> parameters = null, Action<T> onSuccess = null, Func<DialogSystem.ResponseCode, string, bool, bool> errorHandler = null, string loadingTitle = null, string loadingMessage = null, bool showErrorDialog = true, float timeout = -1f, bool showLoading = true)
	{
		GameServerController.ResponseHandler<T> handler = new GameServerController.ResponseHandler<T>();
		handler.onSuccess = onSuccess;
		handler.errorHandler = errorHandler;
		handler.controller = this;
		ListUtility.EnsureCreated<string, object>(ref parameters, null);
		parameters.Add(GameServerController.GameVersionParam, Application.version);
		parameters.Add(GameServerController.GameConfigVersionParam, SharedConfigManager.Instance.GetSharedConfigVersion().ToString());
		parameters.Add(GameServerController.DeviceNameParam, DemoTextProvider.Instance.GetDemoNameWithSuffix());
		parameters.Add(GameServerController.DeviceModelParam, SystemInfo.deviceModel);
		parameters.Add(GameServerController.UserNameParam, DemoTextProvider.Instance.GetDemoName());
		parameters.Add(GameServerController.SystemParam, DemoTextProvider.Instance.GetSystemDescription());
		parameters.Add(GameServerController.SessionParam, PageCache.Instance.GetSessionId());
		parameters.Add(GameServerController.PlatformParam, DemoTextProvider.Instance.GetBasePlatform().ToString());
		parameters.Add(GameServerController.LanguageParam, ((LocalizationService)LanguageManager.Instance).GetLanguageCode());
		parameters.Add(GameServerController.TutorialParam, TutorialMissionManager.Instance.CountCompleted().ToString());
		// Adds two keys for each campaign manager, built from its game mode's integer value. For
		// example, mode 2 produces "cc_2" with the last completed mission and "cm_2" with the
		// completed count.
		for (int i = 0; i < MissionStorageHub.Instance.StorageManagers.Length; i++)
		{
			CampaignManager campaignManager = MissionStorageHub.Instance.StorageManagers[i];
			int mode = EnumConverter.ToInt<Match.GameMode>(campaignManager.MatchMode);
			parameters.Add(string.Format(GameServerController.LastCompletedParamFormat, mode), campaignManager.GetLastCompletedMode().ToString());
			parameters.Add(string.Format(GameServerController.CompletedCountParamFormat, mode), campaignManager.CountCompleted().ToString());
		}
		// Store identity and DLC ownership are sent only when the multiplayer service is
		// available. dlcAppIds is a field refilled by reference on each call and is sent
		// comma-joined only when non-empty.
		if (MultiplayerService.GetInstance().IsAvailable())
		{
			parameters.Add(GameServerController.StoreUserIdParam, MultiplayerService.GetInstance().GetUserId());
			parameters.Add(GameServerController.StoreUserNameParam, MultiplayerService.GetInstance().GetUserName());
			if (MatchResultReporter.Instance.OwnsMainDlc())
			{
				parameters.Add(GameServerController.DlcParam, "1");
			}
			DlcPackCatalog.Instance.FillDlcAppIdsFromDefault(ref this.dlcAppIds);
			if (!CollectionUtil.IsNullOrEmpty((ICollection)this.dlcAppIds))
			{
				parameters.Add(GameServerController.DlcListParam, StringUtil.Join(this.dlcAppIds.ToArray(), ","));
			}
		}
		// Announcements are requested only when every condition holds: neither AI editor screen is
		// open, it is not a first launch still inside firstLaunchAnnouncementDelay, the cooldown
		// has passed, and the match watcher is off. For example, with announcementsCooldown 300
		// and the last announcement shown at 100 seconds, requests qualify again from 400 seconds
		// of realtime.
		bool getAnnouncements = true;
		getAnnouncements &= !(ServiceLocator.GetInstance().GetCurrentScreen() is AiEditorScreen);
		getAnnouncements &= !(ServiceLocator.GetInstance().GetCurrentScreen() is AIEditorScreen);
		getAnnouncements &= (DeviceReporter.Instance.GetGlCount() > 1 || Time.realtimeSinceStartup > this.firstLaunchAnnouncementDelay);
		getAnnouncements &= (this.lastAnnouncementTime < 0f || Time.realtimeSinceStartup >= this.lastAnnouncementTime + this.announcementsCooldown);
		getAnnouncements &= !DaemonMatchWatcher.Instance.IsEnabled();
		if (getAnnouncements)
		{
			// Unlike the other parameters, which are strings, this value is added as a boolean,
			// and the key is omitted entirely when false.
			parameters.Add(GameServerController.GetAnnouncementsParam, getAnnouncements);
		}
		string unlockPointsPurchases = null;
		if (DemoTextProvider.Instance.IsStoreAvailable(true))
		{
			// The stored list uses ':' (PurchaseSeparator) between entries and is sent with '|'
			// instead. For example, "a:b" is sent as "a|b". It is sent only when the store is
			// available and the string is non-empty.
			unlockPointsPurchases = ((ConfigStore)FeatureConfigManager.Instance).GetString("UPPD", null);
			if (!StringUtil.IsNullOrEmpty(unlockPointsPurchases))
			{
				Debug.LogFormat("Sending unlock points purchases: {0} (service={1})", new object[]
				{
					unlockPointsPurchases,
					service
				});
				parameters.Add(GameServerController.UnlockPointsPurchasesParam, unlockPointsPurchases.Replace(":", "|"));
			}
		}
		// The base request is typed with the ServerResponse envelope, so OnResponse sees every
		// successful reply and HandleError sees every failure before the caller's callbacks.
		base.SendRequest<GameServerController.ServerResponse<T>>(service, parameters, new Action<GameServerController.ServerResponse<T>>(handler.OnResponse), new Func<DialogSystem.ResponseCode, string, bool, bool>(handler.HandleError), loadingTitle, loadingMessage, showErrorDialog, timeout, showLoading);
	}

	/// <summary>
	/// The flag is set before the dialog appears, so PlayerNotFound errors arriving meanwhile do
	/// not reopen it. The dialog's two actions lead to registration (name prefilled from the
	/// platform) and to login.
	/// </summary>
	public void ShowPlayerAccountRequiredDisclaimer()
	{
		this.accountFlowActive = true;
		this.inputCancelAction = new Action(this.ClearAccountFlow);
		DialogService.GetInstance().Show("Account", "PlayerAccountRequiredDisclaimer", null, null, new Action(this.ShowRegisterWithPlatformName), new Action(this.ShowLoginPlayerNameInput), true, null, TextAnchor.MiddleLeft, false, DialogService.DialogStyle.Default, null, null, null, null);
	}

	/// <summary>
	/// Prefills the register input with the multiplayer service user name when that service is
	/// available, and otherwise leaves it empty.
	/// </summary>
	private void ShowRegisterWithPlatformName()
	{
		string defaultName = null;
		if (MultiplayerService.GetInstance().IsAvailable())
		{
			defaultName = MultiplayerService.GetInstance().GetUserName();
		}
		this.ShowRegisterPlayerNameInput(defaultName);
	}

	/// <summary>
	/// Fills the "chapter" parameter of the "campaign" stats URL.
	/// </summary>
	public string GetCampaignChapterStatsUrl(int chapter)
	{
		string url = this.GetStatsUrl("campaign");
		url = StringUtil.ReplaceParameter(url, "chapter", chapter.ToString());
		return url;
	}

	/// <summary>
	/// The code must be uppercase letters and digits only, so "AB12" passes and "ab12" does not.
	/// The handler carries the player name so the entered code is checked against that same name.
	/// </summary>
	private void ShowSecurityCodeInput(string playerName, string defaultText = null)
	{
		GameServerController.PlayerNameHandler handler = new GameServerController.PlayerNameHandler();
		handler.playerName = playerName;
		handler.controller = this;
		DialogManager.GetInstance().ShowInput("Account", "SecurityCodeInput", null, null, defaultText, 5, 10, new Action<string>(handler.OnSecurityCodeEntered), this.inputCancelAction, null, null, null, null, "^[A-Z0-9]+$", null, InputField.LineType.SingleLine, -1f, -1f, InputField.ContentType.Standard, null, null, null);
	}

	/// <summary>
	/// Both values are kept so an invalid-code error can reopen the input with the rejected code
	/// prefilled.
	/// </summary>
	private void CheckSecurityCode(string playerName, string securityCode)
	{
		GameServerController.ServerErrorHandlers handlers = new GameServerController.ServerErrorHandlers();
		handlers.playerName = playerName;
		handlers.securityCode = securityCode;
		handlers.controller = this;
		this.SendRequest<string>(GameServerController.CheckSecurityCodeService, new Dictionary<string, object>
		{
			{
				"playerName",
				handlers.playerName
			},
			{
				"securityCode",
				handlers.securityCode
			}
		}, new Action<string>(handlers.OnSecurityCodeAccepted), new Func<DialogSystem.ResponseCode, string, bool, bool>(handlers.HandleSecurityCodeError), "Account/Loading", "CheckingSecurityCode", true, -1f, true);
	}

	/// <summary>
	/// Appends path to statsWebsiteURL, then inserts the server version, as GetTournamentUrl does.
	/// </summary>
	public string GetStatsUrl(string path)
	{
		string url = this.statsWebsiteURL;
		url += path;
		url = this.InsertServerVersion(url);
		return url;
	}

	/// <summary>
	/// Clearing inputCancelAction means cancelling this login does nothing extra. accountFlowActive
	/// is not set here, unlike the disclaimer path.
	/// </summary>
	public void ChangeAccount()
	{
		this.inputCancelAction = null;
		this.ShowLoginPlayerNameInput();
	}

	/// <summary>
	/// Navigates the embedded browser back one page by running script in it.
	/// </summary>
	public void BrowserGoBack()
	{
		WebBrowserBridge.ExecuteJavaScript("window.history.back();");
	}

	/// <summary>
	/// Fills matchMode with the integer value of the enum, then chapter and level, in the
	/// "campaign" stats URL.
	/// </summary>
	public string GetCampaignLevelStatsUrl(Match.GameMode gameMode, int chapter, int level)
	{
		string url = this.GetStatsUrl("campaign");
		url = StringUtil.ReplaceParameter(url, "matchMode", EnumConverter.ToInt<Match.GameMode>(gameMode).ToString());
		url = StringUtil.ReplaceParameter(url, "chapter", chapter.ToString());
		url = StringUtil.ReplaceParameter(url, "level", level.ToString());
		return url;
	}

	public void ShowUnlockProDisclaimer()
	{
		DialogService.GetInstance().Show("FeatureUnlockIAPPanel_UnlockProButtonClick", "Draw", null, null, new Action(this.OpenEmailInput), null, false, null, TextAnchor.MiddleRight, false, DialogService.DialogStyle.Confirmation, null, null, null, null);
	}

	public void ShowMissionIntroDisclaimer()
	{
		DialogService.GetInstance().Show("{0} > {1}.SetMissionIntroTitle not defined!", "AIEditor", null, null, new Action(this.OpenEmailInput), null, true, null, TextAnchor.UpperLeft, true, DialogService.DialogStyle.Confirmation, null, null, null, null);
	}

	/// <summary>
	/// Parameterless form so it can be passed as an Action to dialogs and to ChangeAccount.
	/// </summary>
	private void ShowLoginPlayerNameInput()
	{
		this.ShowLoginPlayerNameInput(null);
	}

	/// <summary>
	/// Success needs no follow-up, so the success callback is empty. Only a duplicate email gets a
	/// dedicated retry dialog, and other errors go to the default table.
	/// </summary>
	public void SetEmail(string email)
	{
		GameServerController.EmailFlowHandlers handlers = new GameServerController.EmailFlowHandlers();
		handlers.email = email;
		handlers.controller = this;
		this.SendRequest<string>(GameServerController.SetEmailService, new Dictionary<string, object>
		{
			{
				"email",
				handlers.email
			}
		}, delegate(string response)
		{
		}, new Func<DialogSystem.ResponseCode, string, bool, bool>(handlers.HandleEmailError), null, null, true, -1f, true);
	}

	
	/// <summary>
	/// An announcement is shown only if its Id is greater than this value. Starting at -1 admits
	/// any non-negative Id. For example, ids 3, 5, 4 in one response show 3 and 5 and skip 4,
	/// because 5 was already recorded.
	/// </summary>
	private int lastAnnouncementId = -1;

	
	/// <summary>
	/// A value of -1 means no announcement has been shown yet, which makes the cooldown check in
	/// SendRequest pass. Otherwise it holds the realtime of the last shown announcement.
	/// </summary>
	private float lastAnnouncementTime = -1f;

	/// <summary>
	/// Seconds of realtime that must pass after an announcement is shown before SendRequest asks
	/// for announcements again.
	/// </summary>
	[Header("Announcements")]
	[SerializeField]
	private float announcementsCooldown;

	/// <summary>
	/// On a first launch, announcements are not requested until realtime since startup exceeds this
	/// many seconds.
	/// </summary>
	[SerializeField]
	private float firstLaunchAnnouncementDelay;

	/// <summary>
	/// Base address for GetStatsUrl. The path is appended directly to it.
	/// </summary>
	[Header("URLs")]
	[SerializeField]
	private string statsWebsiteURL;

	[SerializeField]
	private string tournamentWebsiteURL;

	/// <summary>
	/// Filled by reference from the DLC catalog on each request, and it may stay null or empty.
	/// </summary>
	private List<string> dlcAppIds;

	/// <summary>
	/// True from the account-required disclaimer until registration succeeds, a security code is
	/// accepted, or an input is cancelled through ClearAccountFlow. While true, case 5 of
	/// HandleRequestError does not show the disclaimer again.
	/// </summary>
	private bool accountFlowActive;

	/// <summary>
	/// Cancel callback reused by the name and security-code inputs. It is ClearAccountFlow during
	/// the disclaimer flow and null after ChangeAccount.
	/// </summary>
	private Action inputCancelAction;

	
	private sealed partial class ResponseHandler<T>
	{
		
		/// <summary>
		/// Passes the request's own errorHandler along, so it runs before the shared default
		/// handling.
		/// </summary>
		internal bool HandleError(DialogSystem.ResponseCode responseCode, string errorCode, bool showDialog)
		{
			return this.controller.HandleRequestError(responseCode, errorCode, showDialog, this.errorHandler);
		}

		
		/// <summary>
		/// Order matters here. Cached player state and records are updated first, and dependent
		/// systems, the guild panel and announcements follow. onSuccess runs last, so callers see
		/// the refreshed state.
		/// </summary>
		internal void OnResponse(GameServerController.ServerResponse<T> response)
		{
			MatchResultReporter.Instance.RequestVersionData();
			int currentGuild = PageCache.Instance.GetGuild();
			// If the new guild is 0 or below, the exit text names the old guild, and otherwise the
			// enter text names the new one. For example, current 2 and response 0 shows the exit
			// notification with the "Guild2" text.
			if (response.Guild != currentGuild)
			{
				DialogService.GetInstance().Show("Multiplayer", (response.Guild <= 0) ? "GuildExitNotification" : "GuildEnterNotification", ((LocalizationService)LanguageManager.Instance).GetText("Multiplayer", string.Format("Guild{0}", (response.Guild <= 0) ? currentGuild : response.Guild), new string[0]), null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Default, null, null, null, null);
			}
			// The player name is kept when the response has none. All the fields below are
			// overwritten on every response.
			if (!StringUtil.IsNullOrEmpty(response.PlayerName))
			{
				PageCache.Instance.SetPlayerName(response.PlayerName);
			}
			PageCache.Instance.SetPlayerId(response.PlayerId);
			PageCache.Instance.SetGuild(response.Guild);
			PageCache.Instance.SetPromoEnabled(response.Premium);
			PageCache.Instance.SetDisconnectState(response.Disconnected);
			PageCache.Instance.SetUnlockPoints(response.UnlockPoints);
			PageCache.Instance.SetGameRound(response.GameRound);
			PageCache.Instance.SetLastLevel(response.LastLevel);
			// A version of 0 or below means no config was sent, so the local shared config is left
			// alone.
			if (response.SharedConfig.Version > 0)
			{
				SharedConfigManager.Instance.UpdateSharedConfigIfNewer(response.SharedConfig);
			}
			((Initializer<StorableRecord>)ConditionGate.Instance).ClearRecords(true);
			((Initializer<StorableRecord>)ConditionGate.Instance).LoadRecords();
			// Records are cleared and reloaded first, so the server's unlocked items are added on
			// top of a fresh set rather than an older list.
			if (!CollectionUtil.IsNullOrEmpty<string>(response.UnlockedItems))
			{
				for (int i = 0; i < response.UnlockedItems.Length; i++)
				{
					string unlockedItem = response.UnlockedItems[i];
					((Initializer<StorableRecord>)ConditionGate.Instance).AddRecord(new StorableRecord(unlockedItem), true, true, true, -1);
				}
			}
			SettingsManager.Instance.InitializeUnits();
			SettingsManager.Instance.InitializeUpdatables();
			SettingsManager.Instance.InitializeHandlers();
			ServiceLocator2.GetInstance().Get<MatchStatusPanel>().RefreshGuildStatus();
			if (!CollectionUtil.IsNullOrEmpty<GameServerController.AnnouncementData>(response.Announcements))
			{
				for (int j = 0; j < response.Announcements.Length; j++)
				{
					GameServerController.ResponseHandler<T>.AnnouncementClosure closure = new GameServerController.ResponseHandler<T>.AnnouncementClosure();
					closure.parentHandler = this;
					closure.announcement = response.Announcements[j];
					// The Id check and update happen per item, so order within the response
					// affects which announcements appear.
					if (closure.announcement.Id > this.controller.lastAnnouncementId)
					{
						// When TextKey is set, title and message stay null and the localized key
						// supplies the text. Otherwise the raw Title and Message are used. The
						// button falls back to "Go!" when no text is given.
						string title = (!StringUtil.IsNullOrEmpty(closure.announcement.TextKey)) ? null : closure.announcement.Title;
						string message = (!StringUtil.IsNullOrEmpty(closure.announcement.TextKey)) ? null : closure.announcement.Message;
						string buttonText = (!StringUtil.IsNullOrEmpty(closure.announcement.ButtonText)) ? closure.announcement.ButtonText : "Go!";
						string skipText = ((LocalizationService)LanguageManager.Instance).GetText("Common", "SkipButton", new string[0]);
						// An announcement with answers becomes a survey whose choice is sent back
						// by AnswerSurvey. Otherwise it is a regular dialog whose confirm runs its
						// action.
						if (!CollectionUtil.IsNullOrEmpty<string>(closure.announcement.SurveyAnswers))
						{
							SurveyDialog.GetInstance().Show("Announcement", closure.announcement.TextKey, closure.announcement.SurveyAnswers, new Action<int>(closure.AnswerSurvey), title, message);
						}
						else
						{
							DialogService.GetInstance().Show("Announcement", closure.announcement.TextKey, null, closure.announcement.Parameters, new Action(closure.OnAnnouncementConfirmed), null, true, null, TextAnchor.MiddleLeft, false, DialogService.DialogStyle.Default, title, message, buttonText, skipText);
						}
						// Recorded when the dialog is shown, not when it is answered, so
						// dismissing it still keeps it from reappearing and starts the cooldown.
						this.controller.lastAnnouncementId = closure.announcement.Id;
						this.controller.lastAnnouncementTime = Time.realtimeSinceStartup;
					}
				}
			}
			// onSuccess may be null, as for AnswerSurvey, and then Data is ignored after the
			// common processing.
			if (this.onSuccess != null)
			{
				this.onSuccess(response.Data);
			}
		}

		
		/// <summary>
		/// Caller's success callback, given the envelope's Data.
		/// </summary>
		internal Action<T> onSuccess;

		
		/// <summary>
		/// Caller's error handler, consulted before the defaults.
		/// </summary>
		internal Func<DialogSystem.ResponseCode, string, bool, bool> errorHandler;

		
		/// <summary>
		/// Controller whose account state and announcement tracking this handler updates.
		/// </summary>
		internal GameServerController controller;

		
		private sealed partial class AnnouncementClosure
		{
			
			/// <summary>
			/// Sends the announcement Id and the chosen answer index. Because it uses SendRequest,
			/// the reply runs through OnResponse again like any other request.
			/// </summary>
			internal void AnswerSurvey(int answerNumber)
			{
				GameServerController.Instance.SendRequest<string>(GameServerController.AnswerSurveyService, new Dictionary<string, object>
				{
					{
						"announcementID",
						this.announcement.Id.ToString()
					},
					{
						"answerNumber",
						answerNumber.ToString()
					}
				}, null, null, null, null, true, -1f, true);
			}

			/// <summary>
			/// The announcement this closure was created for, one closure per entry in the
			/// response.
			/// </summary>
			internal GameServerController.AnnouncementData announcement;

			/// <summary>
			/// The response handler that created this closure.
			/// </summary>
			internal GameServerController.ResponseHandler<T> parentHandler;

			/// <summary>
			/// Enum.TryParse is case-sensitive here and also accepts numeric strings, so
			/// "ShowCampaignScreen" or "3" both open the campaign selection. Unparseable names
			/// return, and Undefined matches no case, so neither does anything.
			/// </summary>
			internal void OnAnnouncementConfirmed()
			{
				GameServerController.ScreenCommand command;
				if (!Enum.TryParse<GameServerController.ScreenCommand>(this.announcement.ActionName, out command))
				{
					return;
				}
				switch (command)
				{
				case GameServerController.ScreenCommand.ShowMainMenuScreen:
					ServiceLocator.Get().Open<MainMenuScreen2>();
					break;
				case GameServerController.ScreenCommand.ShowTutorialScreen:
					ServiceLocator.Get().Open<GameModeMenu>().SelectTutorialToggle();
					break;
				case GameServerController.ScreenCommand.ShowCampaignScreen:
					ServiceLocator.Get().Open<GameModeMenu>().SelectBestCampaignVariant();
					break;
				case GameServerController.ScreenCommand.ShowTestScreen:
					ServiceLocator.Get().Open<GameModeMenu>().SelectSandboxToggle();
					break;
				case GameServerController.ScreenCommand.ShowAIEditorScreen:
					ServiceLocator.Get().Open<AIEditorScreen>();
					break;
				case GameServerController.ScreenCommand.ShowMultiplayerScreen:
					ServiceLocator.Get().Open<MultiplayerScreen>();
					break;
				case GameServerController.ScreenCommand.OpenTournamentTab:
					ServiceLocator.Get().Open<MultiplayerScreen>().SelectMatchType(MultiplayerMatch.MatchType.Tournament);
					break;
				case GameServerController.ScreenCommand.OpenRankedTab:
					ServiceLocator.Get().Open<MultiplayerScreen>().SelectMatchType(MultiplayerMatch.MatchType.Ranked);
					break;
				case GameServerController.ScreenCommand.OpenUnrankedTab:
					ServiceLocator.Get().Open<MultiplayerScreen>().SelectMatchType(MultiplayerMatch.MatchType.Unranked);
					break;
				case GameServerController.ScreenCommand.OpenPrivateTab:
					ServiceLocator.Get().Open<MultiplayerScreen>().SelectMatchType(MultiplayerMatch.MatchType.Private);
					break;
				// Uses the announcement's own Url, which is only read for this command.
				case GameServerController.ScreenCommand.OpenURL:
					Application.OpenURL(this.announcement.Url);
					break;
				case GameServerController.ScreenCommand.UpdateLocalizationData:
					LanguageManager.Instance.UpdateLocalizationData();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Holds the player name between the security-code input and CheckSecurityCode.
	/// </summary>
	private sealed class PlayerNameHandler
	{
		internal void OnSecurityCodeEntered(string securityCode)
		{
			this.controller.CheckSecurityCode(this.playerName, securityCode);
		}

		internal string playerName;

		internal GameServerController controller;
	}

	
	/// <summary>
	/// Holds the name typed at login so an invalid-name error can reopen the input with it.
	/// </summary>
	private sealed class LoginErrorHandlers
	{
		
		/// <summary>
		/// The response body is not used. Any success leads to the security-code step.
		/// </summary>
		internal void OnLoginResponse(string response)
		{
			this.controller.ShowSecurityCodeInput(this.playerName, null);
		}

		
		/// <summary>
		/// Only a ServerError with "IPN" is consumed. Everything else returns false and goes to
		/// HandleRequestError's defaults.
		/// </summary>
		internal bool HandleLoginError(DialogSystem.ResponseCode responseCode, string errorCode, bool showDialog)
		{
			if (responseCode == DialogSystem.ResponseCode.ServerError && errorCode != null && errorCode == GameServerController.InvalidPlayerNameError)
			{
				if (showDialog)
				{
					DialogService.GetInstance().Show("Account", "LoginInvalidPlayerNameError", null, null, new Action(this.RetryLogin), null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
				}
				return true;
			}
			return false;
		}

		
		/// <summary>
		/// Reopens the login input prefilled with the rejected name.
		/// </summary>
		internal void RetryLogin()
		{
			this.controller.ShowLoginPlayerNameInput(this.playerName);
		}

		
		internal string playerName;

		
		internal GameServerController controller;
	}

	
	/// <summary>
	/// Callbacks for the security-code check, keeping the name and code for a retry.
	/// </summary>
	private sealed class ServerErrorHandlers
	{
		
		/// <summary>
		/// Calls the dialog screen with fixed flags and then ends the account flow, so later
		/// PlayerNotFound errors can show the disclaimer again.
		/// </summary>
		internal void OnSecurityCodeAccepted(string response)
		{
			DialogScreen.Instance.TryShowPanel(false, false, false, true, false);
			this.controller.accountFlowActive = false;
		}

		
		/// <summary>
		/// Matches "ISC" whatever the response code is. Other errors return false and reach the
		/// default handling.
		/// </summary>
		internal bool HandleSecurityCodeError(DialogSystem.ResponseCode responseCode, string errorCode, bool showDialog)
		{
			if (errorCode != null && errorCode == GameServerController.InvalidSecurityCodeError)
			{
				if (showDialog)
				{
					DialogService.GetInstance().Show("Account", "LoginInvalidSecurityCodeError", null, null, new Action(this.RetrySecurityCode), null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
				}
				return true;
			}
			return false;
		}

		
		/// <summary>
		/// Reopens the security-code input for the same player with the rejected code prefilled.
		/// </summary>
		internal void RetrySecurityCode()
		{
			this.controller.ShowSecurityCodeInput(this.playerName, this.securityCode);
		}

		
		internal string playerName;

		
		internal string securityCode;

		
		internal GameServerController controller;
	}

	
	/// <summary>
	/// Callbacks for registration, keeping the name for a retry.
	/// </summary>
	private sealed class RegisterFlowHandlers
	{
		
		/// <summary>
		/// Registration ends the account flow at once and moves on to asking for an email.
		/// </summary>
		internal void OnRegistered(string response)
		{
			this.controller.accountFlowActive = false;
			this.controller.ShowEmailRequiredDisclaimer();
		}

		
		/// <summary>
		/// Only "DPN" gets the duplicate-name dialog with a retry, and it is matched regardless of
		/// the response code.
		/// </summary>
		internal bool HandleRegisterError(DialogSystem.ResponseCode responseCode, string errorCode, bool showDialog)
		{
			if (errorCode != null && errorCode == GameServerController.DuplicatePlayerNameError)
			{
				if (showDialog)
				{
					DialogService.GetInstance().Show("Account", "RegisterDuplicatePlayerNameError", null, null, new Action(this.RetryRegister), null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
				}
				return true;
			}
			return false;
		}

		
		/// <summary>
		/// Reopens the register input with the name that was taken, so it can be edited.
		/// </summary>
		internal void RetryRegister()
		{
			this.controller.ShowRegisterPlayerNameInput(this.playerName);
		}

		
		internal string playerName;

		
		internal GameServerController controller;
	}

	
	/// <summary>
	/// Callbacks for SetEmail, keeping the email for a retry.
	/// </summary>
	private sealed class EmailFlowHandlers
	{
		
		/// <summary>
		/// Only "DEM" is consumed, and other codes fall to the defaults.
		/// </summary>
		internal bool HandleEmailError(DialogSystem.ResponseCode responseCode, string errorCode, bool showDialog)
		{
			if (errorCode != null && errorCode == GameServerController.DuplicateEmailError)
			{
				if (showDialog)
				{
					DialogService.GetInstance().Show("Account", "DuplicateEmailError", null, null, new Action(this.RetryEmailInput), null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
				}
				return true;
			}
			return false;
		}

		
		/// <summary>
		/// Reopens the optional email input prefilled with the rejected address.
		/// </summary>
		internal void RetryEmailInput()
		{
			this.controller.ShowEmailInput(this.email, false);
		}

		
		internal string email;

		
		internal GameServerController controller;
	}

	
	/// <summary>
	/// One server announcement, read from the "A" array of the envelope by Newtonsoft.Json using
	/// the short keys below.
	/// </summary>
	public struct AnnouncementData
	{
		
		[JsonProperty("I")]
		public int Id;

		
		[JsonProperty("L")]
		public string TextKey;

		
		[JsonProperty("P")]
		public string[] Parameters;

		
		[JsonProperty("T")]
		public string Title;

		
		[JsonProperty("M")]
		public string Message;

		
		[JsonProperty("U")]
		public string Url;

		
		[JsonProperty("A")]
		public string ActionName;

		
		[JsonProperty("C")]
		public string ButtonText;

		
		[JsonProperty("W")]
		public string[] SurveyAnswers;
	}

	
	/// <summary>
	/// Envelope that wraps every reply. The common player fields are applied by OnResponse, and D
	/// carries the request-specific payload typed as T.
	/// </summary>
	private struct ServerResponse<T>
	{
		
		[JsonProperty("SGC")]
		public SharedConfigManager.SharedGameConfig SharedConfig;

		
		[JsonProperty("PN")]
		public string PlayerName;

		
		[JsonProperty("PI")]
		public string PlayerId;

		
		[JsonProperty("PG")]
		public int Guild;

		
		[JsonProperty("PR")]
		public bool Premium;

		
		[JsonProperty("DC")]
		public bool Disconnected;

		
		[JsonProperty("UP")]
		public int UnlockPoints;

		
		[JsonProperty("GR")]
		public int GameRound;

		
		[JsonProperty("LR")]
		public int LastLevel;

		
		[JsonProperty("US")]
		public string[] UnlockedItems;

		
		[JsonProperty("A")]
		public GameServerController.AnnouncementData[] Announcements;

		
		[JsonProperty("D")]
		public T Data;
	}

	/// <summary>
	/// Values matched by name (or number) against AnnouncementData.ActionName. Undefined is 0 and
	/// triggers nothing.
	/// </summary>
	private enum ScreenCommand
	{
		
		Undefined,
		
		ShowMainMenuScreen,
		
		ShowTutorialScreen,
		
		ShowCampaignScreen,
		
		ShowTestScreen,
		
		ShowAIEditorScreen,
		
		ShowMultiplayerScreen,
		
		OpenTournamentTab,
		
		OpenRankedTab,
		
		OpenUnrankedTab,
		
		OpenPrivateTab,
		
		OpenURL,
		
		UpdateLocalizationData
	}

	
	/// <summary>
	/// Service names passed as the service argument of SendRequest.
	/// </summary>
	public const string RegisterService = "Register";

	
	public const string LoginService = "Login";

	
	public const string CheckSecurityCodeService = "CheckSecurityCode";

	
	public const string SetPasswordService = "SetPassword";

	
	public const string SetEmailService = "SetEmail";

	
	public const string GetMatchListService = "GetMatchList";

	
	public const string GetLeaderboardPlayersService = "GetLeaderboardPlayers";

	
	public const string CreateMatchService = "CreateMatch";

	
	public const string JoinMatchService = "JoinMatch";

	
	public const string CommitMatchService = "CommitMatch";

	
	public const string GetMatchService = "GetMatch";

	
	public const string SetMatchWinnerService = "SetMatchWinner";

	
	public const string DeleteMatchService = "DeleteMatch";

	
	public const string GetMatchPlayerConfigService = "GetMatchPlayerConfig";

	
	public const string SetPremiumAccessService = "SetPremiumAccess";

	
	public const string GetNextRecordableMatchService = "GetNextRecordableMatch";

	
	public const string GenerateCampaignMissionService = "GenerateCampaignMission";

	
	public const string CheckIapService = "CheckIAP";

	
	public const string AnswerSurveyService = "AnswerSurvey";

	
	public const string UnlockCustomizationItemsService = "UnlockCustomizationItems";

	
	public const string SetCampaignMissionResultService = "SetCampaignMissionResult";

	
	public const string GetSecurityCodeService = "GetSecurityCode";

	
	public const string GetPlayerEmailService = "GetPlayerEmail";

	
	public const string RegisterToTournamentService = "RegisterToTournament";

	
	public const string ReportBugService = "ReportBug";

	
	public const string GetPlayerDataVersionService = "GetPlayerDataVersion";

	
	/// <summary>
	/// Keys added by SendRequest to every request. Caller parameters must not reuse them.
	/// </summary>
	public const string GameVersionParam = "g";

	
	public const string DeviceNameParam = "d";

	
	public const string DeviceModelParam = "m";

	
	public const string UserNameParam = "u";

	
	public const string SystemParam = "w";

	
	public const string SessionParam = "s";

	
	public const string PlatformParam = "p";

	
	public const string StoreUserIdParam = "su";

	
	public const string StoreUserNameParam = "sn";

	
	public const string DlcParam = "dl";

	
	public const string DlcListParam = "dls";

	
	/// <summary>
	/// Formatted with a game mode's integer value, one key per campaign manager.
	/// </summary>
	public const string LastCompletedParamFormat = "cc_{0}";

	
	public const string CompletedCountParamFormat = "cm_{0}";

	
	public const string TutorialParam = "t";

	
	public const string PlayerDataParam = "pd";

	
	public const string PlayerStatsParam = "ps";

	
	public const string UnlockPointsPurchasesParam = "upd";

	
	public const string GetAnnouncementsParam = "ga";

	
	public const string GameConfigVersionParam = "gcv";

	
	public const string LanguageParam = "l";

	
	/// <summary>
	/// Server error codes compared against errorCode. Only those in errorCodeIndices or checked by
	/// a flow handler get dedicated dialogs.
	/// </summary>
	public const string MaintenanceError = "MT";

	
	public const string InvalidParameterError = "IP";

	
	public const string GameVersionError = "GV";

	
	public const string ResourceVersionError = "RV";

	
	public const string AccessError = "AC";

	
	public const string BadRequestError = "BR";

	
	public const string PlayerNotFoundError = "PN";

	
	public const string PasswordError = "PWD";

	
	public const string PlayerConnectedError = "PC";

	
	public const string DuplicatePlayerNameError = "DPN";

	
	public const string EmailMissingError = "EMS";

	
	public const string DuplicateEmailError = "DEM";

	
	public const string PlayerIdError = "PI";

	
	public const string InvalidPlayerNameError = "IPN";

	
	public const string DeviceIdError = "DI";

	
	public const string WrongPasswordError = "PW";

	
	public const string MatchIdError = "MI";

	
	public const string TournamentIdError = "TI";

	
	public const string InvalidSecurityCodeError = "ISC";

	
	public const string UnknownMatchError = "UM";

	
	public const string FullMatchError = "FM";

	
	public const string CommittedMatchError = "CM";

	
	public const string JoinedMatchError = "JN";

	
	public const string ClosedMatchError = "CN";

	
	public const string DeletedMatchError = "DM";

	
	public const string UncommittedMatchError = "UCM";

	
	public const string AlreadyCommittedMatchError = "ACM";

	
	public const string ChecksumError = "CH";

	
	public const string BannedError = "BN";

	
	public const string RecordedMatchError = "RC";

	
	public const string UserDataError = "UD";

	
	public const string UnrecordedMatchError = "URD";

	
	public const string MissingPremiumError = "MP";

	
	public const string NotUnlockedError = "NU";

	
	public const string AlreadyUnlockedError = "AU";

	
	public const string NoEmailError = "EN";

	
	public const string TournamentNotFoundError = "TN";

	
	public const string BadAnswerError = "BA";

	
	public const string FakePurchaseError = "FP";

	
	/// <summary>
	/// The separator that SendRequest replaces with '|' in the unlock-points purchase list.
	/// </summary>
	public const char PurchaseSeparator = ':';

	
	/// <summary>
	/// Lazily built table shared by all instances that maps error codes to the cases in
	/// HandleRequestError.
	/// </summary>
	private static Dictionary<string, int> errorCodeIndices;
}

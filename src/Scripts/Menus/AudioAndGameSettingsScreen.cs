/*
 * Drives a settings panel that copies audio, control, UI, localization and account state from
 * several singleton services into its widgets and writes user changes back. OnShow loads every
 * value into the controls with isRefreshing raised, so the value-changed handlers wired to those
 * controls return without calling any service. Once the flag clears, each handler forwards one
 * change. All audio channels share one load/apply pair keyed by the channel name string, and a
 * cascade keeps sub-channel controls disabled while master is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioAndGameSettingsScreen : PanelBase
{
	[SerializeField]
	[Header("Audio")]
	private Toggle audioMasterToggle;

	[SerializeField]
	private Scrollbar audioMasterVolumeScrollbar;

	[SerializeField]
	private TextLabel audioMasterVolumeLabel;

	[SerializeField]
	private Toggle audioBGMToggle;

	[SerializeField]
	private Scrollbar audioBGMVolumeScrollbar;

	[SerializeField]
	private TextLabel audioBGMVolumeLabel;

	[SerializeField]
	private Toggle audioSFXToggle;

	[SerializeField]
	private Scrollbar audioSFXVolumeScrollbar;

	[SerializeField]
	private TextLabel audioSFXVolumeLabel;

	[SerializeField]
	private Toggle audioUIToggle;

	[SerializeField]
	private Scrollbar audioUIVolumeScrollbar;

	[SerializeField]
	private TextLabel audioUIVolumeLabel;

	[SerializeField]
	[Header("Quality")]
	private StringOption qualityList;

	[SerializeField]
	[Header("Localization")]
	private OptionButtonItem languageList;

	[SerializeField]
	[Header("Controls")]
	private Toggle mouseButtonShortcutsToggle;

	[SerializeField]
	private Toggle fastAIEditionToggle;

	[SerializeField]
	private Toggle teamCompositionSaveSplitToggle;

	[SerializeField]
	[Header("UI")]
	private Toggle inGameBrowserToggle;

	[SerializeField]
	private Toggle fpsCounterToggle;

	[SerializeField]
	private Toggle mpMatchResultRevealToggle;

	[SerializeField]
	private Toggle colorBlindColorsToggle;

	[SerializeField]
	[Header("Account")]
	private ActionButton[] connectedButtons;

	[SerializeField]
	private ActionButton[] notConnectedButtons;

	[SerializeField]
	[Header("Debug")]
	private Button resetAIsButton;

	/// <summary>
	/// Raised only while OnShow runs. Every value-changed handler checks it so that values pushed
	/// into widgets by code are not sent back to the services as user edits.
	/// </summary>
	private bool isRefreshing;

	public void OnSyncSteamStatsButtonClick()
	{
		LocalizationKeyProvider.Instance.SyncSteamStats();
	}

	public void OnDebugExchangesToggleValueChanged(bool value)
	{
		if (!isRefreshing)
		{
			DialogScreen.Instance.SetDebugExchanges(value);
		}
	}

	/// <summary>
	/// Writes one channel back. The toggle means "enabled", so its negation is the muted flag given
	/// to AudioManager, and the scrollbar value is both the stored volume and the label text. The
	/// interactability cascade is then recomputed because a toggle change can enable or disable
	/// other controls.
	/// </summary>
	private void ApplyAudioSettings(string channel, Toggle toggle, Scrollbar volumeScrollbar, TextLabel volumeLabel)
	{
		AudioManager.GetInstance().SetChannelSettings(channel, !toggle.isOn, volumeScrollbar.value);
		volumeLabel.SetValue(volumeScrollbar.value);
		RefreshAudioInteractability();
	}

	public void OnColorBlindColorsToggleValueChanged(bool value)
	{
		if (!isRefreshing)
		{
			AccessibilityService.GetInstance().SetColorBlindColors(value);
		}
	}

	public void OnTeamCompositionSaveSplitToggleValueChanged(bool value)
	{
		if (!isRefreshing)
		{
			MatchResultReporter.Instance.SetSeasonEnabled(value);
		}
	}

	public void OnSetEmailButtonClick()
	{
		// The response string from the server request goes to OnPlayerEmailReceived, which opens
		// the email dialog with it.
		GameServerController.Instance.SendRequest<string>("GetPlayerEmail", null, OnPlayerEmailReceived, null, null, null, true, -1f, true);
	}

	public void OnDebugUIToggleValueChanged(bool value)
	{
		if (!isRefreshing)
		{
			SettingsManager.Instance.SetDebugUIEnabled(value);
		}
	}

	public void OnFPSCounterToggleValueChanged(bool value)
	{
		if (!isRefreshing)
		{
			SettingsManager.Instance.ApplyFpsCounterState(value);
		}
	}

	public void OnPullPlayerDataButtonClick()
	{
		DialogScreen.Instance.DismissScreen(true, null);
	}

	/// <summary>
	/// Master gates everything: with master off, all three sub-channel toggles and every volume
	/// scrollbar are disabled. A sub-channel scrollbar needs both master and its own toggle on. For
	/// example, master on and SFX off leaves the SFX toggle clickable but the SFX scrollbar locked.
	/// Sub-channel toggle values are never changed here, so turning master back on restores their
	/// earlier state.
	/// </summary>
	private void RefreshAudioInteractability()
	{
		audioMasterVolumeScrollbar.interactable = audioMasterToggle.isOn;
		audioBGMToggle.interactable = audioMasterToggle.isOn;
		audioBGMVolumeScrollbar.interactable = (audioMasterToggle.isOn && audioBGMToggle.isOn);
		audioSFXToggle.interactable = audioMasterToggle.isOn;
		audioSFXVolumeScrollbar.interactable = (audioMasterToggle.isOn && audioSFXToggle.isOn);
		audioUIToggle.interactable = audioMasterToggle.isOn;
		audioUIVolumeScrollbar.interactable = (audioMasterToggle.isOn && audioUIToggle.isOn);
	}

	public void OnFastAIEditionToggleValueChanged(bool value)
	{
		if (!isRefreshing)
		{
			SettingsManager.Instance.SaveFastAIEdition(value);
		}
	}

	public void OnUpdateLocalizationDataButtonClick()
	{
		LanguageManager.Instance.UpdateLocalizationData();
	}

	private static void OnSecurityCodeReceived(string securityCode)
	{
		DialogService.GetInstance().ShowDialog("Account", "SecurityCodeDisclaimer", securityCode, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Ok, null, null, null, null);
	}

	public void OnColorBlindAdditionalIconsToggleValueChanged(bool value)
	{
		if (!isRefreshing)
		{
			InputBlocker.GetInstance().SetAdditionalIconsEnabled(value);
		}
	}

	public void OnPushPlayerDataButtonClick()
	{
		DialogScreen.Instance.TryShowPanel(true, true, true, false, true);
	}

	/// <summary>
	/// Public so the language list can be rebuilt outside OnShow. Each call replaces the items with
	/// the current list from LanguageManager.
	/// </summary>
	public void RefreshLanguageList()
	{
		languageList.SetItems(LanguageManager.Instance.GetAvailableLanguages(), null, true);
	}

	public void OnResetPlayerAIsButtonClick()
	{
		DialogService dialogService = DialogService.GetInstance();
		string titleKey = "AIEditor";
		string messageKey = "ResetPlayerAIsWarning";
		// OnResetPlayerAIsConfirmed is handed to the YesNo dialog as its callback, so the action
		// runs from the dialog rather than directly from this click.
		dialogService.ShowDialog(titleKey, messageKey, null, null, OnResetPlayerAIsConfirmed, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.YesNo, null, null, null, null);
	}

	private static void OnPlayerEmailReceived(string email)
	{
		GameServerController.Instance.ShowSetEmailDialog(email, false);
	}

	public void OnMouseButtonShortcutsValueChanged(bool value)
	{
		if (!isRefreshing)
		{
			SettingsManager.Instance.SetMouseButtonShortcutsEnabled(value);
		}
	}

	public void OnLoginOrRegisterButtonClick()
	{
		GameServerController.Instance.ShowLoginOrRegister();
	}

	private static void OnResetPlayerAIsConfirmed()
	{
		AIStorageManager.Instance.OpenEditorPanel();
	}

	/// <summary>
	/// Inverse of ApplyAudioSettings: a muted channel maps to toggle off. Called only from OnShow
	/// while isRefreshing is set, so the isOn and value assignments, which raise the controls'
	/// change events, do not reach ApplyAudioSettings. The label is therefore set directly here.
	/// </summary>
	private void LoadAudioSettings(string channel, Toggle toggle, Scrollbar volumeScrollbar, TextLabel volumeLabel)
	{
		bool isMuted = AudioManager.GetInstance().IsChannelMuted(channel);
		float volume = AudioManager.GetInstance().GetChannelVolume(channel);
		toggle.isOn = !isMuted;
		volumeScrollbar.value = volume;
		volumeLabel.SetValue(volume);
	}

	public void OnImportDefaultPlayerAIsButtonClick()
	{
		AIStorageManager.Instance.ImportAIEditorAIs();
	}

	public void OnCloseButtonClick()
	{
		base.Close();
	}

	public void OnUIScalingButtonClick(float scale)
	{
		SettingsManager.Instance.SetUIScale(scale);
	}

	public void OnResetMultiplayerMatchesStorageButtonClick()
	{
		MatchResultReporter.Instance.EnableServices();
	}

	public void OnAudioUISettingChanged()
	{
		if (!isRefreshing)
		{
			ApplyAudioSettings("UI", audioUIToggle, audioUIVolumeScrollbar, audioUIVolumeLabel);
		}
	}

	public void OnAudioSFXSettingChanged()
	{
		if (!isRefreshing)
		{
			ApplyAudioSettings("SFX", audioSFXToggle, audioSFXVolumeScrollbar, audioSFXVolumeLabel);
		}
	}

	public void OnInGameBrowserToggleValueChanged(bool value)
	{
		if (!isRefreshing)
		{
			GameServerController.Instance.SetInGameBrowserEnabled(value);
		}
	}

	public void OnMultiplayerMatchResultRevealToggleValueChanged(bool value)
	{
		if (!isRefreshing)
		{
			SettingsManager.Instance.SaveMPMatchResultReveal(value);
		}
	}

	public void OnChangeAccountButtonClick()
	{
		GameServerController.Instance.ChangeAccount();
	}

	public void OnTestAdsButtonClick()
	{
		AdsManager.GetInstance().ShowTestAd();
	}

	public void OnAudioMasterSettingChanged()
	{
		if (!isRefreshing)
		{
			ApplyAudioSettings("Master", audioMasterToggle, audioMasterVolumeScrollbar, audioMasterVolumeLabel);
		}
	}

	protected override void OnShow()
	{
		base.OnShow();
		// The guard must go up before any widget is touched and come down at the end of this
		// method; if it stayed up, every handler would remain silenced.
		isRefreshing = true;
		LoadAudioSettings("Master", audioMasterToggle, audioMasterVolumeScrollbar, audioMasterVolumeLabel);
		LoadAudioSettings("BGM", audioBGMToggle, audioBGMVolumeScrollbar, audioBGMVolumeLabel);
		LoadAudioSettings("SFX", audioSFXToggle, audioSFXVolumeScrollbar, audioSFXVolumeLabel);
		LoadAudioSettings("UI", audioUIToggle, audioUIVolumeScrollbar, audioUIVolumeLabel);
		mouseButtonShortcutsToggle.isOn = SettingsManager.Instance.IsCurrentlyBlocked();
		inGameBrowserToggle.isOn = GameServerController.Instance.IsInGameBrowserEnabled();
		fastAIEditionToggle.isOn = SettingsManager.Instance.IsFastAIEditionEnabled();
		teamCompositionSaveSplitToggle.isOn = MatchResultReporter.Instance.IsSeasonEnabled();
		fpsCounterToggle.isOn = SettingsManager.Instance.IsFpsCounterEnabled();
		mpMatchResultRevealToggle.isOn = SettingsManager.Instance.IsMPMatchResultRevealed();
		colorBlindColorsToggle.isOn = AccessibilityService.GetInstance().IsColorBlindColorsEnabled();
		// Needed here because the audio handlers were suppressed while loading, so nothing else
		// has recomputed the cascade for the loaded toggle states.
		RefreshAudioInteractability();
		qualityList.SetItems(DeviceInfo.GetQualityLevels(), null, true);
		RefreshLanguageList();
		// The reset button is usable only once the AI editor feature is unlocked.
		resetAIsButton.interactable = FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.AIEditor);
		// Each account button shows for exactly one connection state: connectedButtons when
		// connected and notConnectedButtons otherwise, so the two groups are always opposite.
		bool isConnected = PageCache.Instance.IsConnected();
		for (int i = 0; i < connectedButtons.Length; i++)
		{
			connectedButtons[i].SetActivated(isConnected);
		}
		for (int j = 0; j < notConnectedButtons.Length; j++)
		{
			notConnectedButtons[j].SetActivated(!isConnected);
		}
		isRefreshing = false;
	}

	public void OnGetSecurityCodeButtonClick()
	{
		GameServerController.Instance.SendRequest<string>("GetSecurityCode", null, OnSecurityCodeReceived, null, null, null, true, -1f, true);
	}

	public void OnAudioBGMSettingChanged()
	{
		if (!isRefreshing)
		{
			ApplyAudioSettings("BGM", audioBGMToggle, audioBGMVolumeScrollbar, audioBGMVolumeLabel);
		}
	}

	// The settings screen makes way for the bug report dialog
	public void ClearAuthorizedClicks()
	{
		base.Close();
	}
}

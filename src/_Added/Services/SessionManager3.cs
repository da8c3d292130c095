using System;
using UnityEngine;

// The platform the game runs on: mobile or desktop (and Steam), a Unity Cloud Build or not, the user's and the device's names.
public class SessionManager3 : MonoBehaviour
{

	public static SessionManager3 Instance { get; private set; }

	// Treats a desktop as a mobile when asked to, as the editor's device simulator does
	[SerializeField]
	private bool simulateMobile;

	public SessionManager3()
	{
		Instance = this;
	}

	public static SessionManager3 GetInstance() { return Instance; }

	public bool IsMobilePlatform(bool includeSimulated)
	{
		// With includeSimulated false the simulateMobile switch is ignored, giving the real device
		// kind.
		return Application.isMobilePlatform || (includeSimulated && simulateMobile);
	}

	public bool IsMobile(bool includeSimulated) { return IsMobilePlatform(includeSimulated); }
	/// <summary>
	/// This is also true on a desktop with a touch screen.
	/// </summary>
	public bool IsTouchInput(bool includeSimulated) { return IsMobilePlatform(includeSimulated) || Input.touchSupported; }
	public bool IsDemoActive(bool includeSimulated) { return IsMobilePlatform(includeSimulated); }
	public bool IsFocusedNotKeyboard(bool includeSimulated) { return IsMobilePlatform(includeSimulated); }

	// The mouse and keyboard controls
	public bool IsEnabled(bool includeSimulated) { return !IsMobilePlatform(includeSimulated); }

	// Steam is the desktop store
	public bool IsSteamPlatform()
	{
		// The desktop editors count as well, so play mode on a desktop reports Steam.
		switch (Application.platform)
		{
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.LinuxPlayer:
			case RuntimePlatform.LinuxEditor:
				return true;
			default:
				return false;
		}
	}

	public bool IsActive() { return IsSteamPlatform(); }

	// Unity Cloud Build puts its manifest in the build's resources
	public bool IsUnityCloudBuild() { return Resources.Load("UnityCloudBuildManifest.json") != null; }

	// The in-app store (unlock points purchases) is the mobile stores'
	public bool IsStoreAvailable(bool includeSimulated) { return IsMobilePlatform(includeSimulated); }

	public bool IsDlcInstalled(bool onSteamOnly)
	{
		// With onSteamOnly false the platform check is skipped and Steam is asked directly. The
		// result is false with no MultiplayerService or no initialized Steam.
		if (onSteamOnly && !IsSteamPlatform()) return false;
		MultiplayerService steam = MultiplayerService.GetInstance();
		return steam != null && steam.IsDlcOwned(SharedConfigManager.Instance.AppConfig.MainDLCAppID);
	}

	public string GetSystemDescription() { return SystemInfo.operatingSystem; }

	// The user's name: the Steam name when Steam runs, else the system's
	public virtual string GetDemoName()
	{
		MultiplayerService steam = MultiplayerService.GetInstance();
		string name = steam != null ? steam.GetPlayerName() : null;
		// A null or empty Steam name, as when Steam is not initialized, falls back to the OS
		// account name.
		return string.IsNullOrEmpty(name) ? Environment.UserName : name;
	}

	// The device's name
	public virtual string GetDemoNameWithSuffix() { return SystemInfo.deviceName; }

	/// <summary>
	/// These names all give the user's name. Overriding GetDemoName changes them all together.
	/// </summary>
	public virtual string GetTitleVariantOne() { return GetDemoName(); }
	public virtual string GetTutorialVariant() { return GetDemoName(); }
	public virtual string GetMultiplayerStatusMessage() { return GetDemoName(); }
	public virtual string GetChineseVariant() { return GetDemoName(); }
	public virtual string GetQuestionMarkVariant() { return GetDemoName(); }
	public virtual string GetMssVariant() { return GetDemoName(); }
	public virtual string GetInvalidMatchVariant() { return GetDemoName(); }
	public virtual string GetNoRewardVariant() { return GetDemoName(); }
	/// <summary>
	/// These two give the device name instead.
	/// </summary>
	public virtual string GetMissionVariant() { return GetDemoNameWithSuffix(); }
	public virtual string GetDateTimeVariant() { return GetDemoNameWithSuffix(); }

	/// <summary>
	/// Overridable so a subclass can report another platform. The platform getters below all follow
	/// it.
	/// </summary>
	public virtual RuntimePlatform GetBasePlatform() { return Application.platform; }
	public virtual RuntimePlatform GetRuntimePlatform() { return GetBasePlatform(); }
	public virtual RuntimePlatform GetRuntimePlatformFallback() { return GetBasePlatform(); }
	public virtual RuntimePlatform GetRuntimePlatformSecondary() { return GetBasePlatform(); }
	public virtual RuntimePlatform GetRuntimePlatformTertiary() { return GetBasePlatform(); }
}

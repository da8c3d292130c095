/*
 * Initialize starts the Steam API, and until it succeeds every query returns null or false. Update
 * pumps Steam callbacks each frame and OnDestroy shuts the API down. The availability, name, ID
 * and DLC methods all read the initialized flag, so Initialize must run before they give real
 * values. The pack methods read the main DLC and the credit packs from the shared app config.
 */
using Steamworks;
using UnityEngine;

// The Steam platform: the Steam client API, the player's Steam name and ID, and the DLCs the player owns.
public class MultiplayerService : MonoBehaviour
{

	public static MultiplayerService Instance { get; private set; }

	/// <summary>
	/// Set only by a successful SteamAPI.Init and cleared on destroy; a failed Init leaves it
	/// false, so a later Initialize call tries again.
	/// </summary>
	private bool initialized;

	public MultiplayerService()
	{
		Instance = this;
	}

	public static MultiplayerService GetInstance() { return Instance; }
	public static MultiplayerService Get() { return Instance; }

	public void Initialize()
	{
		if (initialized) return;
		initialized = SteamAPI.Init();
		Debug.Log(initialized ? "Steam initialized" : "Steam is not available");
	}

	public void HandleAppsFlyerConversion() { Initialize(); }

	public bool IsInitialized() { return initialized; }
	public bool IsAvailable() { return IsInitialized(); }
	public bool IsConnected() { return IsInitialized(); }
	public bool HasOptOut() { return IsInitialized(); }
	public bool IsSteamBuild() { return IsInitialized(); }


	public string GetPlayerName() { return initialized ? SteamFriends.GetPersonaName() : null; }
	public string GetUserName() { return GetPlayerName(); }
	public string GetEndpoint() { return GetPlayerName(); }
	public string GetGUID() { return GetPlayerName(); }

	/// <summary>
	/// The Steam ID as decimal text.
	/// </summary>
	public string GetPlayerId() { return initialized ? SteamUser.GetSteamID().ToString() : null; }
	public string GetUserId() { return GetPlayerId(); }
	public string GetProtocolVersion() { return GetPlayerId(); }
	public string GetIP() { return GetPlayerId(); }

	/// <summary>
	/// The int is cast to Steam's unsigned app ID, and Steam is asked whether that DLC is
	/// installed; the answer is false before initialization.
	/// </summary>
	public bool IsDlcOwned(int appId) { return initialized && SteamApps.BIsDlcInstalled(new AppId_t((uint)appId)); }
	public bool OwnsApp(int appId) { return IsDlcOwned(appId); }

	public virtual bool IsDlcEnabled() { return IsInitialized(); }

	public virtual bool IsCreditPackUnlocked()
	{
		// True as soon as any pack listed in CreditPackDLCAppIDs is owned; an empty list gives
		// false.
		int[] packs = SharedConfigManager.Instance.AppConfig.CreditPackDLCAppIDs;
		for (int i = 0; i < packs.Length; i++)
			if (IsDlcOwned(packs[i])) return true;
		return false;
	}

	// The main DLC's store code and kind, under the names the DLC catalogue gives them
	public virtual string GetPackCode() { return SharedConfigManager.Instance.AppConfig.MainDLCAppID.ToString(); }
	public virtual string GetPackKind() { return "DLC"; }
	public virtual string GetPackIdentifier() { return GetPackCode(); }
	public virtual string GetPackStoreId() { return GetPackCode(); }
	public virtual string GetPackSku() { return GetPackCode(); }
	public virtual string GetPackRegion() { return GetPackCode(); }
	public virtual string GetPackLabel() { return GetPackCode(); }
	public virtual string GetPackCategory() { return GetPackCode(); }
	public virtual string GetPackTitle() { return GetPackKind(); }
	public virtual string GetPackDescription() { return GetPackKind(); }
	public virtual string GetPackIconKey() { return GetPackKind(); }
	public virtual string GetPackPrice() { return GetPackKind(); }
	public virtual string GetPackBundleId() { return GetPackKind(); }

	private void Update()
	{
		// Steam hands out its callback results only while RunCallbacks is pumped, here once per
		// frame.
		if (initialized) SteamAPI.RunCallbacks();
	}

	private void OnDestroy()
	{
		if (initialized) SteamAPI.Shutdown();
		initialized = false;
	}
}

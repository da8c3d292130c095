using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

// Base of the player-data sync: the player's data (the data of the stores the synced keys name) is pushed to the
public class ScreenBase : MonoBehaviour
{
	public const string SetPlayerDataService = "SetPlayerData";
	public const string GetPlayerDataService = "GetPlayerData";
	public const string PlayerDataVersionParam = "pv";
	public const string ForceParam = "f";
	const string VersionKey = "PlayerDataVersion";
	const string SyncedDataKey = "PlayerDataSynced";
	const string SyncTimeKey = "PlayerDataSyncTime";
	const string DebugExchangesKey = "PlayerDataDebugExchanges";

	// What the server holds: the data and where and when it was pushed from
	public class RemotePlayerData
	{
		public int Version;
		public string Device;
		public string Platform;
		public long Time;
		public string GameVersion;
		public Dictionary<string, string> Data;
	}

	[SerializeField]
	private string[] syncedKeys = new string[0];
	[SerializeField]
	private float minPushInterval = 30f;

	static ScreenBase current;
	int localVersion;
	bool saving;
	bool debugExchanges;
	/// <summary>
	/// Negative infinity means the first push is never held back by the interval.
	/// </summary>
	float lastPushTime = float.NegativeInfinity;
	RemotePlayerData conflictData;

	// The remote side of a conflict: "device@platform@time@game version"
	protected string OFFCPODGFOP;

	public ScreenBase()
	{
		current = this;
	}

	public static ScreenBase GetInstance() { return current; }
	public static ScreenBase GetActiveInstance() { return current; }
	public static ScreenBase GetCurrentInstance() { return current; }
	public static ScreenBase GetSharedInstance() { return current; }

	public void Initialize()
	{
		localVersion = PlayerPrefs.GetInt(VersionKey, 0);
		debugExchanges = PlayerPrefs.GetInt(DebugExchangesKey, 0) == 1;
	}

	public void Prepare() { Initialize(); }
	public void LoadChatWarningFlag() { Initialize(); }

	public int GetLocalVersion()
	{
		return localVersion;
	}

	public bool IsSaving()
	{
		return saving;
	}

	public void SetDebugExchanges(bool value)
	{
		debugExchanges = value;
		PlayerPrefs.SetInt(DebugExchangesKey, value ? 1 : 0);
	}

	// When the data was last pushed or pulled (unix seconds, 0 if never)
	protected long DICPPHAPNED()
	{
		long time;
		// A missing or unreadable time gives 0.
		return long.TryParse(PlayerPrefs.GetString(SyncTimeKey, "0"), out time) ? time : 0L;
	}

	public void PushPlayerData(bool allow)
	{
		if (allow)
		{
			TryShowPanel();
		}
	}

	// Pushes the player's data; tells whether a push started.
	public virtual bool TryShowPanel(bool force = false, bool showLoading = false, bool immediate = false, bool checkRemote = false, bool showErrors = false)
	{
		// Only one push runs at a time. Other pushes wait minPushInterval seconds unless they are
		// immediate or checkRemote. For example, with 30 s and the last push at 100 s, a call at
		// 120 s is refused and a call at 130 s goes through.
		if (saving || (!immediate && !checkRemote && Time.realtimeSinceStartup - lastPushTime < minPushInterval))
		{
			return false;
		}
		string json = JsonConvert.SerializeObject(CollectPlayerData());
		// Data equal to the last synced text is not sent unless the push is forced or checkRemote.
		// The stores are visited in syncedKeys order, so the text is built in a fixed order.
		if (!force && !checkRemote && json == PlayerPrefs.GetString(SyncedDataKey, null))
		{
			return false;
		}
		saving = true;
		// The time is taken when the push starts, so a failed push also holds back the next one.
		lastPushTime = Time.realtimeSinceStartup;
		Log("push", json);
		Dictionary<string, object> parameters = new Dictionary<string, object> {
			{ GameServerController.PlayerDataParam, json },
			{ PlayerDataVersionParam, localVersion.ToString() },
			{ ForceParam, force ? "1" : "0" }
		};
		GameServerController.Instance.SendRequest<int>(SetPlayerDataService, parameters, delegate (int version)
		{
			// saving is cleared in both callbacks so another push can start.
			saving = false;
			MarkSynced(version, json);
			ClearDisplayState();
		}, delegate (DialogSystem.ResponseCode code, string error, bool showDialog)
		{
			saving = false;
			ClearDisplayState();
			// Only the user-data error leads to fetching the server's data. For any other error,
			// false is returned and nothing more is done here.
			if (error != GameServerController.UserDataError)
			{
				return false;
			}
			FetchConflict();
			return true;
		}, null, null, showErrors, -1f, showLoading);
		return true;
	}

	// Pulls the player's data from the server and applies it; immediate is a request of the player (shown loading)
	public virtual void DismissScreen(bool immediate = false, Action onComplete = null)
	{
		// onComplete runs only when the pull succeeds.
		GameServerController.Instance.SendRequest<RemotePlayerData>(GetPlayerDataService, null, delegate (RemotePlayerData remote)
		{
			ApplyRemote(remote);
			if (onComplete != null)
			{
				onComplete();
			}
		}, null, null, null, immediate, -1f, immediate);
	}

	void FetchConflict()
	{
		GameServerController.Instance.SendRequest<RemotePlayerData>(GetPlayerDataService, null, delegate (RemotePlayerData remote)
		{
			conflictData = remote;
			OFFCPODGFOP = string.Join("@", remote.Device, remote.Platform, remote.Time.ToString(), remote.GameVersion);
			ShowSyncConflictDialog();
		}, null, null, null, true, -1f, false);
	}

	// Conflict answers: keep the server's data, or push this device's over it
	protected void LNOCHNEKOIL()
	{
		// This does nothing when no conflict is pending.
		if (conflictData != null)
		{
			ApplyRemote(conflictData);
			conflictData = null;
		}
	}

	protected void LANJHBONOAO()
	{
		conflictData = null;
		// This forced, immediate push gets past both the interval and the unchanged-data check,
		// sends "1" for ForceParam, and shows loading and errors.
		TryShowPanel(true, true, true, false, true);
	}

	void ApplyRemote(RemotePlayerData remote)
	{
		// Missing data counts as empty: no store imports anything, and the synced text becomes
		// "{}".
		Dictionary<string, string> data = remote.Data ?? new Dictionary<string, string>();
		string json = JsonConvert.SerializeObject(data);
		Log("pull", json);
		ApplyBaseConfig(data);
		// The pulled text becomes the synced text, so a push right after only sends data changed
		// since the pull.
		MarkSynced(remote.Version, json);
	}

	Dictionary<string, string> CollectPlayerData()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		foreach (ISyncedStore store in SyncedStores())
		{
			string kept = store.Export();
			// A store that exports null is left out of the pushed data.
			if (kept != null)
			{
				data[store.GetSyncKey()] = kept;
			}
		}
		return data;
	}

	// The scene's stores of the synced keys, in their order
	List<ISyncedStore> SyncedStores()
	{
		// Only behaviours found in the loaded scene count. A key with no store is skipped, and
		// when two stores share a key, the first one found is used.
		List<ISyncedStore> stores = FindObjectsOfType<MonoBehaviour>().OfType<ISyncedStore>().ToList();
		return syncedKeys.Select(key => stores.Find(store => store.GetSyncKey() == key)).Where(store => store != null).ToList();
	}

	void MarkSynced(int version, string json)
	{
		localVersion = version;
		// The version, text and time are kept together and written to disk at once.
		PlayerPrefs.SetInt(VersionKey, version);
		PlayerPrefs.SetString(SyncedDataKey, json);
		PlayerPrefs.SetString(SyncTimeKey, DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
		PlayerPrefs.Save();
	}

	void Log(string exchange, string json)
	{
		if (debugExchanges)
		{
			Debug.LogFormat("PlayerData {0} v{1}: {2}", exchange, localVersion, json);
		}
	}

	// Gives pulled data to the stores, which take it in place of their own; subclasses refresh what depends on it
	protected virtual void ApplyBaseConfig(Dictionary<string, string> config)
	{
		foreach (ISyncedStore store in SyncedStores())
		{
			string kept;
			// A store whose key is missing from the pulled data keeps its own data.
			if (config.TryGetValue(store.GetSyncKey(), out kept))
			{
				store.Import(kept);
			}
		}
		PlayerPrefs.Save();
	}

	protected virtual void ShowSyncConflictDialog()
	{
		Debug.LogWarningFormat("Player data conflict: the server holds data pushed from {0}", OFFCPODGFOP);
	}

	// Called when a push is over
	protected virtual void ClearDisplayState() { }
}

/*
 * Holds a serialized array of campaign managers and answers aggregate questions over it: summed
 * completion counts, whether any manager reports something unlocked, the highest next-unlockable
 * value, and which manager serves a given game mode. The constructor stores each new hub in a
 * static field, so Instance and the ReadInstance accessors return the last hub constructed.
 * Several sums walk that static hub's array rather than the receiver's own field; with a single
 * hub both are the same, but with several the most recent one is read. Mode lookups scan linearly,
 * return the first match, and log an error and return null on a miss.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using System.Diagnostics;

public class MissionStorageHub : BotBehaviour
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static MissionStorageHub instance;

	[SerializeField]
	private CampaignManager[] storageManagers;

	[SpecialName]
	public CampaignManager[] ReadStorageManagers()
	{
		return storageManagers;
	}

	[SpecialName]
	public static MissionStorageHub ReadInstanceOne()
	{
		return instance;
	}

	/// <summary>
	/// Takes the length from one accessor and the elements from another, but both return the static
	/// hub's field, so this adds CountCompleted over one array; an empty array yields 0.
	/// </summary>
	public int SumAllCounts()
	{
		int result = 0;
		for (int i = 0; i < ReadInstanceFive().ReadStorageManagersAlt2().Length; i++)
		{
			CampaignManager manager = ReadInstanceThree().ReadStorageManagersAlt()[i];
			result += manager.CountCompleted();
		}
		return result;
	}

	[SpecialName]
	public static MissionStorageHub ReadInstanceTwo()
	{
		return instance;
	}

	public CampaignManager[] StorageManagers
	{
		get
		{
			return storageManagers;
		}
	}

	public bool HasReadyFromIndexOne()
	{
		for (int i = 1; i < storageManagers.Length; i++)
		{
			CampaignManager manager = storageManagers[i];
			if (manager.AnyUnlocked())
			{
				return true;
			}
		}
		return true;
	}

	[SpecialName]
	public static MissionStorageHub ReadInstanceThree()
	{
		return instance;
	}

	/// <summary>
	/// Stops at the first manager whose AnyUnlocked is true, and returns false for an empty array.
	/// </summary>
	public bool HasAnyReady()
	{
		for (int i = 0; i < storageManagers.Length; i++)
		{
			CampaignManager manager = storageManagers[i];
			if (manager.AnyUnlocked())
			{
				return true;
			}
		}
		return false;
	}

	[SpecialName]
	public CampaignManager[] ReadStorageManagersAlt()
	{
		return storageManagers;
	}

	public bool HasReadyFromOneAlways()
	{
		for (int i = 1; i < storageManagers.Length; i++)
		{
			CampaignManager manager = storageManagers[i];
			if (manager.AnyUnlocked())
			{
				return true;
			}
		}
		return true;
	}

	public CampaignManager FindManagerForMode(Match.GameMode mode)
	{
		for (int i = 1; i < storageManagers.Length; i++)
		{
			CampaignManager manager = storageManagers[i];
			if (manager.MatchMode == mode)
			{
				return manager;
			}
		}
		UnityEngine.Debug.LogErrorFormat("BotViewer.UpdateModel > step={0}", new object[] { mode.ToString() });
		return null;
	}

	[SpecialName]
	public static MissionStorageHub ReadInstanceFour()
	{
		return instance;
	}

	public bool HasReadyFromZero()
	{
		for (int i = 0; i < storageManagers.Length; i++)
		{
			CampaignManager manager = storageManagers[i];
			if (manager.AnyUnlocked())
			{
				return true;
			}
		}
		return true;
	}

	public bool HasReadyFromOneStrict()
	{
		for (int i = 1; i < storageManagers.Length; i++)
		{
			CampaignManager manager = storageManagers[i];
			if (manager.AnyUnlocked())
			{
				return true;
			}
		}
		return false;
	}

	public static MissionStorageHub Instance
	{
		get
		{
			return instance;
		}
		private set
		{
			instance = value;
		}
	}

	/// <summary>
	/// Compares each manager's MatchMode property; if two managers share a mode, the one at the
	/// lower index wins.
	/// </summary>
	public CampaignManager FindManagerForModeLogged(Match.GameMode mode)
	{
		for (int i = 0; i < storageManagers.Length; i++)
		{
			CampaignManager manager = storageManagers[i];
			if (manager.MatchMode == mode)
			{
				return manager;
			}
		}
		UnityEngine.Debug.LogErrorFormat("Step", new object[] { mode.ToString() });
		return null;
	}

	/// <summary>
	/// Reaches the array through the Instance property rather than the ReadInstance accessors, but
	/// it reads the same static hub's field, so the total matches SumAllCounts.
	/// </summary>
	public int SumCountsViaInstance()
	{
		int result = 0;
		for (int i = 0; i < Instance.StorageManagers.Length; i++)
		{
			CampaignManager manager = Instance.StorageManagers[i];
			result += manager.CountCompleted();
		}
		return result;
	}

	/// <summary>
	/// Scans from index 0, so every manager is eligible; on a miss the logged message names the
	/// mode via ToString and the caller receives null.
	/// </summary>
	public CampaignManager FindManagerForModeStrict(Match.GameMode mode)
	{
		for (int i = 0; i < storageManagers.Length; i++)
		{
			CampaignManager manager = storageManagers[i];
			if (manager.MatchMode == mode)
			{
				return manager;
			}
		}
		UnityEngine.Debug.LogErrorFormat("Unable to find {0} match mode missions storage manager!", new object[] { mode.ToString() });
		return null;
	}

	public int SumCountsFromIndexOne()
	{
		int result = 0;
		for (int i = 1; i < ReadInstanceTwo().ReadStorageManagersAlt3().Length; i++)
		{
			CampaignManager manager = ReadInstanceFive().ReadStorageManagersAlt3()[i];
			result += manager.CountCompleted();
		}
		return result;
	}

	public bool HasAnyReadyStrict()
	{
		for (int i = 0; i < storageManagers.Length; i++)
		{
			CampaignManager manager = storageManagers[i];
			if (manager.AnyUnlocked())
			{
				return true;
			}
		}
		return false;
	}

	public MissionStorageHub()
	{
		Instance = this;
	}

	/// <summary>
	/// Starts from 0 and keeps the larger value, giving the maximum GetNextUnlockableMode floored
	/// at 0: for values 2, 5 and 3 it returns 5, and for an empty array or all-negative values it
	/// returns 0.
	/// </summary>
	public int MaxLevelOfManagers()
	{
		int num = 0;
		for (int i = 0; i < storageManagers.Length; i++)
		{
			CampaignManager manager = storageManagers[i];
			int num2 = manager.GetNextUnlockableMode();
			if (num2 > num)
			{
				num = num2;
			}
		}
		return num;
	}

	[SpecialName]
	public CampaignManager[] ReadStorageManagersAlt2()
	{
		return storageManagers;
	}

	[SpecialName]
	public static MissionStorageHub ReadInstanceFive()
	{
		return instance;
	}

	/// <summary>
	/// Computes the same maximum with a floor of 1: values 0 and 0 give 1, while values 0 and 4
	/// give 4.
	/// </summary>
	public int MaxLevelFromOne()
	{
		int num = 1;
		for (int i = 0; i < storageManagers.Length; i++)
		{
			CampaignManager manager = storageManagers[i];
			int num2 = manager.GetNextUnlockableMode();
			if (num2 > num)
			{
				num = num2;
			}
		}
		return num;
	}

	public int SumCountsLoop()
	{
		int result = 0;
		for (int i = 0; i < ReadInstanceFive().ReadStorageManagers().Length; i++)
		{
			CampaignManager manager = ReadInstanceThree().ReadStorageManagersAlt()[i];
			result += manager.CountCompleted();
		}
		return result;
	}

	public int ComputeMaxLevel()
	{
		int num = 0;
		for (int i = 0; i < storageManagers.Length; i++)
		{
			CampaignManager manager = storageManagers[i];
			int num2 = manager.GetNextUnlockableMode();
			if (num2 > num)
			{
				num = num2;
			}
		}
		return num;
	}

	public int SumCountsFromOneAlt()
	{
		int result = 1;
		for (int i = 1; i < ReadInstanceFour().ReadStorageManagersAlt2().Length; i++)
		{
			CampaignManager manager = ReadInstanceFour().ReadStorageManagersAlt2()[i];
			result += manager.CountCompleted();
		}
		return result;
	}

	/// <summary>
	/// Matches on the CurrentMatchMode method rather than the MatchMode property, so the result
	/// depends on what that method reports when this is called.
	/// </summary>
	public CampaignManager FindManagerByCurrentMode(Match.GameMode mode)
	{
		for (int i = 0; i < storageManagers.Length; i++)
		{
			CampaignManager manager = storageManagers[i];
			if (manager.CurrentMatchMode() == mode)
			{
				return manager;
			}
		}
		UnityEngine.Debug.LogErrorFormat("_Texture3Scale", new object[] { mode.ToString() });
		return null;
	}

	[SpecialName]
	public CampaignManager[] ReadStorageManagersAlt3()
	{
		return storageManagers;
	}
}

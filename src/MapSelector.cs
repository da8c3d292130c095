/*
 * Chooses and shows the arena scenery for a map layout, and exposes the scene's marker prefab and
 * map transform through a static instance. Each Show method stores the layout and has it build its
 * entities. It then searches the arenas for the first one whose ResourceEntries contain the
 * current game mode and whose InitialCurrency and MaxCurrency equal the layout's Seed and
 * Checksum, falling back to arenas[0]. Only the chosen arena is left active, and it is moved to
 * the local origin. The many getters are aliases returning the same two serialized fields or the
 * static instance.
 */
using System.Diagnostics;
using UnityEngine;

public class MapSelector : MonoBehaviour
{
	[SerializeField]
	private Transform mapTfm;

	[SerializeField]
	private GameObject entityMarkerPfb;

	[SerializeField]
	private ResourceBank[] arenas;

	private MarkerLayout currentLayout;

	/// <summary>
	/// DebuggerBrowsable Never hides this field from debugger variable windows; the Instance
	/// property exposes the same value.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static MapSelector instance;

	public GameObject EntityMarkerPrefab => entityMarkerPfb;

	public Transform MapTransform => mapTfm;

	public static MapSelector Instance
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
	/// Instance is set at construction, so it refers to whichever MapSelector was constructed last.
	/// </summary>
	public MapSelector()
	{
		Instance = this;
	}

	public GameObject GetEntityMarkerPrefab()
	{
		return entityMarkerPfb;
	}

	/// <summary>
	/// Each prefab getter from here on returns the same entityMarkerPfb as EntityMarkerPrefab.
	/// </summary>
	public GameObject GetMarkerPrefabForArena()
	{
		return entityMarkerPfb;
	}

	public GameObject GetMarkerPrefabSlotA()
	{
		return entityMarkerPfb;
	}

	public GameObject GetMarkerPrefabSlotB()
	{
		return entityMarkerPfb;
	}

	public GameObject GetMarkerPrefabSlotC()
	{
		return entityMarkerPfb;
	}

	public GameObject GetMarkerPrefabSlotD()
	{
		return entityMarkerPfb;
	}

	public GameObject GetMarkerPrefabSlotE()
	{
		return entityMarkerPfb;
	}

	public GameObject GetMarkerPrefabSlotF()
	{
		return entityMarkerPfb;
	}

	public static MapSelector GetInstance()
	{
		return instance;
	}

	public static MapSelector GetSharedInstance()
	{
		return instance;
	}

	public static MapSelector GetActiveInstance()
	{
		return instance;
	}

	public Transform GetMapTransform()
	{
		return mapTfm;
	}

	public Transform GetMapRoot()
	{
		return mapTfm;
	}

	public Transform GetMapAnchor()
	{
		return mapTfm;
	}

	public Transform GetMapPivot()
	{
		return mapTfm;
	}

	public Transform GetMapOrigin()
	{
		return mapTfm;
	}

	public void ShowMatchArenaForTeamB(MarkerLayout layout)
	{
		currentLayout = layout;
		currentLayout.BuildEntitiesAlt();
		// arenas[0] is the default when no later arena matches; an empty arenas array throws
		// IndexOutOfRangeException here.
		ResourceBank selectedArena = arenas[0];
		MatchController2.GameMode2 mode = MatchController2.Instance.GameMode;
		// For one specific mission ID the game mode is replaced with Campaign before matching.
		if (MatchController2.Instance.CurrentSetup.MissionId == -105)
		{
			mode = MatchController2.GameMode2.Campaign;
		}
		// Starts at index 1 because arenas[0] is already the default. With three arenas where only
		// arenas[2] matches, arenas[2] is chosen, and arenas[0] and arenas[1] are deactivated
		// below.
		for (int i = 1; i < arenas.Length; i++)
		{
			ResourceBank candidate = arenas[i];
			if (CollectionUtil.Contains(candidate.ResourceEntries, mode) && candidate.InitialCurrency == currentLayout.Seed && candidate.MaxCurrency == currentLayout.Checksum)
			{
				selectedArena = candidate;
				break;
			}
		}
		ResourceBank[] array = arenas;
		for (int j = 0; j < array.Length; j++)
		{
			ResourceBank arena = array[j];
			arena.gameObject.SetActive(arena == selectedArena);
		}
		// Resets the chosen arena to its parent's origin, wherever it was placed before.
		selectedArena.transform.localPosition = Vector3.zero;
	}

	public void ShowMatchArenaForTeamA(MarkerLayout layout)
	{
		currentLayout = layout;
		currentLayout.BuildEntities();
		ResourceBank selectedArena = arenas[0];
		MatchController2.GameMode2 mode = MatchController2.Instance.GameMode;
		if (MatchController2.Instance.CurrentSetup.MissionId == 125)
		{
			mode = MatchController2.GameMode2.Campaign;
		}
		for (int i = 1; i < arenas.Length; i++)
		{
			ResourceBank candidate = arenas[i];
			if (CollectionUtil.Contains(candidate.ResourceEntries, mode) && candidate.InitialCurrency == currentLayout.Seed && candidate.MaxCurrency == currentLayout.Checksum)
			{
				selectedArena = candidate;
				break;
			}
		}
		ResourceBank[] array = arenas;
		foreach (ResourceBank arena in array)
		{
			arena.gameObject.SetActive(arena == selectedArena);
		}
		selectedArena.transform.localPosition = Vector3.zero;
	}

	public void ShowMatchArenaForTeamC(MarkerLayout layout)
	{
		currentLayout = layout;
		currentLayout.BuildEntities();
		ResourceBank selectedArena = arenas[0];
		MatchController2.GameMode2 mode = MatchController2.Instance.GameMode;
		if (MatchController2.Instance.CurrentSetup.MissionId == 80)
		{
			mode = MatchController2.GameMode2.Campaign;
		}
		// Unlike the other Show methods, this search starts at index 0. A matching arenas[0]
		// therefore wins and stops the search, even when a later arena also matches.
		for (int i = 0; i < arenas.Length; i++)
		{
			ResourceBank candidate = arenas[i];
			if (CollectionUtil.Contains(candidate.ResourceEntries, mode) && candidate.InitialCurrency == currentLayout.Seed && candidate.MaxCurrency == currentLayout.Checksum)
			{
				selectedArena = candidate;
				break;
			}
		}
		ResourceBank[] array = arenas;
		foreach (ResourceBank arena in array)
		{
			arena.gameObject.SetActive(arena == selectedArena);
		}
		selectedArena.transform.localPosition = Vector3.zero;
	}

	public void ShowSandboxArena(MarkerLayout layout)
	{
		currentLayout = layout;
		// Uses BuildEntitiesFromSecond, and its mission-ID override sets Sandbox rather than
		// Campaign.
		currentLayout.BuildEntitiesFromSecond();
		ResourceBank selectedArena = arenas[0];
		MatchController2.GameMode2 mode = MatchController2.Instance.GameMode;
		if (MatchController2.Instance.CurrentSetup.MissionId == -54)
		{
			mode = MatchController2.GameMode2.Sandbox;
		}
		for (int i = 1; i < arenas.Length; i++)
		{
			ResourceBank candidate = arenas[i];
			if (CollectionUtil.Contains(candidate.ResourceEntries, mode) && candidate.InitialCurrency == currentLayout.Seed && candidate.MaxCurrency == currentLayout.Checksum)
			{
				selectedArena = candidate;
				break;
			}
		}
		ResourceBank[] array = arenas;
		foreach (ResourceBank arena in array)
		{
			arena.gameObject.SetActive(arena == selectedArena);
		}
		selectedArena.transform.localPosition = Vector3.zero;
	}
}

using System.Collections.Generic;
using UnityEngine;

// Spawns prefab instances (the game object pool); the boot waits until it is ready.
public class FeatureGate : MonoBehaviour
{
	/// <summary>
	/// Only Pooled changes what Spawn does; every other value instantiates a new copy.
	/// </summary>
	public enum SpawnMode
	{
		Default,
		Pooled,
		NEFAEPOAFOD,
		FJCOLBLLOEI
	}

	public static FeatureGate Instance { get; private set; }

	readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
	bool ready;

	public FeatureGate()
	{
		Instance = this;
	}

	// Created on first use when the scene holds none
	public static FeatureGate GetInstance()
	{
		if (Instance == null)
		{
			new GameObject("FeatureGate").AddComponent<FeatureGate>();
		}
		return Instance;
	}

	void Start()
	{
		// IsReady stays false from creation until Unity calls Start.
		ready = true;
	}

	public bool IsReady() { return ready; }
	public bool IsEnabled() { return IsReady(); }
	public bool PlatformAcceptsResolution() { return IsReady(); }

	// A copy of prefab under parent at the given world position and rotation; Pooled mode reuses a copy of the same prefab that was deactivated
	public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent, bool worldPositionStays, SpawnMode mode)
	{
		// TakeFromPool also creates the pool entry, so the pools[prefab] lookup below cannot miss.
		GameObject instance = mode == SpawnMode.Pooled ? TakeFromPool(prefab) : null;
		if (instance == null)
		{
			instance = Instantiate(prefab, parent, worldPositionStays);
			if (mode == SpawnMode.Pooled)
			{
				// The new copy joins the pool while active and becomes reusable only once it is
				// deactivated.
				pools[prefab].Add(instance);
			}
		}
		else
		{
			instance.transform.SetParent(parent, worldPositionStays);
			instance.SetActive(true);
		}
		// The position is set after parenting, so it is the world position whatever
		// worldPositionStays says.
		instance.transform.SetPositionAndRotation(position, rotation);
		return instance;
	}

	public GameObject SafeInstantiate(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent, bool worldPositionStays, SpawnMode mode)
	{
		return Spawn(prefab, position, rotation, parent, worldPositionStays, mode);
	}

	// Puts a pooled copy back in its pool (deactivated, for a next Spawn); tells whether it was one
	public bool Despawn(GameObject instance)
	{
		// This searches every pool in turn.
		foreach (List<GameObject> pool in pools.Values)
		{
			if (pool.Contains(instance))
			{
				instance.SetActive(false);
				return true;
			}
		}
		return false;
	}

	GameObject TakeFromPool(GameObject prefab)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool))
		{
			pool = new List<GameObject>();
			pools[prefab] = pool;
		}
		// Destroyed copies compare equal to null in Unity and are dropped before the search.
		pool.RemoveAll(o => o == null);
		for (int i = 0; i < pool.Count; i++)
		{
			// Any inactive copy is taken, whatever deactivated it.
			if (!pool[i].activeSelf)
			{
				return pool[i];
			}
		}
		return null;
	}
}

/*
 * Keeps a repository's objects as one JSON list in PlayerPrefs under one key, which is also its
 * sync key; Export and Import move that raw string, LoadItems parses it, and SaveItems writes it
 * and flushes it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

// A repository kept in PlayerPrefs, as one JSON list under storageKey (the type's name when left empty).
public abstract class KeyedStore<T> : Initializer<T>, ISyncedStore where T : StorableObject
{
	[SerializeField]
	protected string storageKey;

	protected string GetStorageKey()
	{
		return string.IsNullOrEmpty(storageKey) ? GetType().Name : storageKey;
	}

	public string GetSyncKey() { return GetStorageKey(); }

	public string Export()
	{
		return PlayerPrefs.GetString(GetStorageKey(), null);
	}

	public void Import(string data)
	{
		// The string goes into PlayerPrefs before Load runs, so the reload reads the imported
		// data.
		PlayerPrefs.SetString(GetStorageKey(), data);
		Load();
	}

	protected override List<T> LoadItems()
	{
		List<T> items = null;
		string json = Export();
		// A missing or empty entry quietly yields an empty list; unreadable JSON is logged and
		// also yields an empty list.
		if (!string.IsNullOrEmpty(json) && !TryDeserialize(json, ref items))
		{
			Debug.LogErrorFormat("{0} > unreadable {1}", name, GetStorageKey());
		}
		return items ?? new List<T>();
	}

	protected override void KeepItems()
	{
		// Updates PlayerPrefs in memory only; SaveItems adds the flush to disk.
		PlayerPrefs.SetString(GetStorageKey(), Serialize(loadedObjects, null));
	}

	protected override void SaveItems()
	{
		KeepItems();
		PlayerPrefs.Save();
	}

	// The JSON of value, also written to PlayerPrefs under key when one is given.
	public string Serialize<T2>(T2 value, string key)
	{
		string json = JsonConvert.SerializeObject(value);
		if (!string.IsNullOrEmpty(key))
		{
			PlayerPrefs.SetString(key, json);
		}
		return json;
	}

	public bool TryDeserialize<T2>(string json, ref T2 value)
	{
		if (string.IsNullOrEmpty(json))
		{
			return false;
		}
		try
		{
			value = JsonConvert.DeserializeObject<T2>(json);
			return true;
		}
		catch (JsonException e)
		{
			Debug.LogWarningFormat("{0} > {1}", name, e.Message);
			return false;
		}
	}

	public bool Deserialize<T2>(string json, ref T2 value) { return TryDeserialize(json, ref value); }

	// Keeps the first maxCount objects.
	public void SizeList(int maxCount, bool save = true)
	{
		List<T> all = GetAll();
		// Walks back from the end: with 5 objects and maxCount 3, indices 4 and 3 are removed; a
		// maxCount of 0 or less empties the list.
		for (int i = all.Count - 1; i >= maxCount && i >= 0; i--)
		{
			Remove(all[i], false, false);
		}
		if (save)
		{
			Save();
		}
	}
}

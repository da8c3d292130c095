using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// A repository of storable objects: the loaded list, lookups by ID, name and index, add/remove and save.
public abstract class Initializer<T> : MonoBehaviour, ChapterDataSource where T : StorableObject
{
	protected List<T> loadedObjects = new List<T>();

	private bool loaded;

	protected virtual List<T> LoadItems()
	{
		// By default this hands back a copy of the list in memory, so Load without an override
		// keeps the current objects.
		return new List<T>(loadedObjects);
	}

	protected virtual void SaveItems()
	{
	}

	// Keeps a change not saved yet (a PlayerPrefs store keeps it at once, as PlayerPrefs does)
	protected virtual void KeepItems()
	{
	}

	public void Load()
	{
		// A null result becomes an empty list; each object gets this repository as its
		// StorageManager.
		loadedObjects = LoadItems() ?? new List<T>();
		for (int i = 0; i < loadedObjects.Count; i++)
		{
			loadedObjects[i].StorageManager = this;
		}
		loaded = true;
	}

	public void Initialize() { Load(); }
	public void LoadRecords() { Load(); }
	public void UnloadAllAssetBundles() { Load(); }

	public void EnsureLoaded()
	{
		if (!loaded)
		{
			Load();
		}
	}

	public void EnsureFullyLoaded() { EnsureLoaded(); }

	// Writes the objects (a disabled repository keeps its changes in memory only).
	public void Save()
	{
		EnsureLoaded();
		if (enabled)
		{
			SaveItems();
		}
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public void SetVisible(bool value) { SetEnabled(value); }

	public List<T> GetAll()
	{
		EnsureLoaded();
		// The live list, not a copy: changes made through it bypass ID assignment, StorageManager
		// and saving.
		return loadedObjects;
	}

	public List<T> GetAllItems() { return GetAll(); }
	public List<T> GetCachedMatches() { return GetAll(); }
	public List<T> GetItems() { return GetAll(); }
	public List<T> GetObjects() { return GetAll(); }
	public List<T> GetLoadedObjects() { return GetAll(); }
	public List<T> GetAlList() { return GetAll(); }
	public List<T> GetDefinitions() { return GetAll(); }

	public int Count()
	{
		return GetAll().Count;
	}

	public int TotalLoaded() { return Count(); }
	public int GetItemCount() { return Count(); }

	public T GetFirst()
	{
		List<T> all = GetAll();
		return all.Count > 0 ? all[0] : null;
	}

	public T GetLastObject()
	{
		List<T> all = GetAll();
		return all.Count > 0 ? all[all.Count - 1] : null;
	}

	public T GetRandomDef()
	{
		List<T> all = GetAll();
		// The upper bound of Random.Range for ints is exclusive, so every index can be drawn.
		return all.Count > 0 ? all[UnityEngine.Random.Range(0, all.Count)] : null;
	}

	public T FindById(int id, bool warnIfMissing = true)
	{
		List<T> all = GetAll();
		for (int i = 0; i < all.Count; i++)
		{
			// The first match wins when IDs repeat.
			if (all[i].ID == id)
			{
				return all[i];
			}
		}
		if (warnIfMissing)
		{
			Debug.LogWarningFormat("{0} > no object #{1}", name, id);
		}
		return null;
	}

	public T GetById(int id, bool warnIfMissing = true) { return FindById(id, warnIfMissing); }
	public T GetMission(int id, bool warnIfMissing = true) { return FindById(id, warnIfMissing); }
	public T FindMatch(int id, bool warnIfMissing = true) { return FindById(id, warnIfMissing); }
	public T FindItem(int id, bool warnIfMissing = true) { return FindById(id, warnIfMissing); }

	public T FindByName(string objectName, bool warnIfMissing = true)
	{
		List<T> all = GetAll();
		for (int i = 0; i < all.Count; i++)
		{
			if (all[i].Name == objectName)
			{
				return all[i];
			}
		}
		if (warnIfMissing)
		{
			Debug.LogWarningFormat("{0} > no object named {1}", name, objectName);
		}
		return null;
	}

	public T GetDef(string objectName, bool warnIfMissing = true) { return FindByName(objectName, warnIfMissing); }
	public T Find(string objectName, bool warnIfMissing = true) { return FindByName(objectName, warnIfMissing); }
	public T Find(int id, bool warnIfMissing = true) { return FindById(id, warnIfMissing); }
	public T FindRecord(string objectName, bool warnIfMissing = true) { return FindByName(objectName, warnIfMissing); }
	public T FindItem(string objectName, bool warnIfMissing = true) { return FindByName(objectName, warnIfMissing); }

	// The object at a position of the list.
	public T GetByOrdinal(int index, bool warnIfMissing = true)
	{
		List<T> all = GetAll();
		if (index >= 0 && index < all.Count)
		{
			return all[index];
		}
		if (warnIfMissing)
		{
			Debug.LogWarningFormat("{0} > no object at #{1}", name, index);
		}
		return null;
	}

	private int NextId()
	{
		int max = 0;
		List<T> all = GetAll();
		for (int i = 0; i < all.Count; i++)
		{
			max = Math.Max(max, all[i].ID);
		}
		// One past the highest ID: IDs 3 and 7 give 8, an empty list gives 1; gaps are never
		// reused.
		return max + 1;
	}

	// Adds item (a new ID if it has none or its ID is taken), at index or at the end.
	public void Add(T item, bool save = true, bool sort = true, bool notify = true, int index = -1)
	{
		List<T> all = GetAll();
		// Looked up before insertion, so an ID counts as taken only by another object; a zero or
		// negative ID, or one held by another object, gets a fresh one.
		T same = FindById(item.ID, false);
		if (item.ID <= 0 || (same != null && same != item))
		{
			item.ID = NextId();
		}
		if (!all.Contains(item))
		{
			// An item already in the list stays where it is; an index outside 0..Count appends.
			if (index >= 0 && index <= all.Count)
			{
				all.Insert(index, item);
			}
			else
			{
				all.Add(item);
			}
		}
		item.StorageManager = this;
		// Sorting runs after insertion, so the item can end up away from index.
		if (sort)
		{
			SortList(false);
		}
		if (save)
		{
			Save();
		}
		else if (enabled)
		{
			KeepItems();
		}
	}

	public void AddMatch(T item, bool save = true, bool sort = true, bool notify = true, int index = -1) { Add(item, save, sort, notify, index); }
	public void AddRecord(T item, bool save = true, bool sort = true, bool notify = true, int index = -1) { Add(item, save, sort, notify, index); }
	public void AddItem(T item, bool save = true, bool sort = true, bool notify = true, int index = -1) { Add(item, save, sort, notify, index); }
	public void AddObject(T item, bool save = true, bool sort = true, bool notify = true, int index = -1) { Add(item, save, sort, notify, index); }

	public bool Remove(T item, bool save = true, bool notify = true)
	{
		if (item == null || !GetAll().Remove(item))
		{
			return false;
		}
		// Node configs are deleted before the back-reference is cleared.
		item.DeleteNodeConfigs();
		item.StorageManager = null;
		if (save)
		{
			Save();
		}
		else if (enabled)
		{
			KeepItems();
		}
		return true;
	}

	public bool SelectObject(T item, bool save = true, bool notify = true) { return Remove(item, save, notify); }

	public bool Remove(string objectName, bool save = true, bool notify = true, bool warnIfMissing = false)
	{
		return Remove(FindByName(objectName, warnIfMissing), save, notify);
	}

	public bool Commit(string objectName, bool save = true, bool notify = true, bool warnIfMissing = false) { return Remove(objectName, save, notify, warnIfMissing); }
	public bool Refresh(string objectName, bool save = true, bool notify = true, bool warnIfMissing = false) { return Remove(objectName, save, notify, warnIfMissing); }

	public void Clear(bool save = true)
	{
		List<T> all = GetAll();
		// Backwards because Remove shrinks the list; each removal skips saving so the list is
		// written once below.
		for (int i = all.Count - 1; i >= 0; i--)
		{
			Remove(all[i], false, false);
		}
		if (save)
		{
			Save();
		}
	}

	public void ClearRecords(bool save = true) { Clear(save); }

	// Sorts by the objects' own order when they have one, else by ID.
	public void SortList(bool save = true)
	{
		List<T> all = GetAll();
		// Objects comparable to T or to object sort by their own order; others by ascending ID.
		if (typeof(IComparable<T>).IsAssignableFrom(typeof(T)) || typeof(IComparable).IsAssignableFrom(typeof(T)))
		{
			all.Sort();
		}
		else
		{
			all.Sort((a, b) => a.ID.CompareTo(b.ID));
		}
		if (save)
		{
			Save();
		}
	}

	StorableObject ChapterDataSource.GetObject(int id, bool warnIfMissing) { return FindById(id, warnIfMissing); }
	StorableObject ChapterDataSource.GetObject(string objectName, bool warnIfMissing) { return FindByName(objectName, warnIfMissing); }
	public StorableObject GetElementByIndex(int index, bool warnIfMissing = true) { return GetByOrdinal(index, warnIfMissing); }
	IList ChapterDataSource.GetAll() { return GetAll(); }
	/// <summary>
	/// A StorableObject that is not a T fails this cast; RemoveObject below uses as, so the same
	/// object just makes Remove return false.
	/// </summary>
	void ChapterDataSource.AddObject(StorableObject item, bool save) { Add((T)item, save, true, true, -1); }
	void ChapterDataSource.SaveObject(StorableObject item, bool force) { Save(); }
	void ChapterDataSource.RemoveObject(StorableObject item, bool save, bool notify) { Remove(item as T, save, notify); }
}

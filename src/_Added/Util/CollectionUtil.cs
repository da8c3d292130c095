/*
 * Helpers for lists, arrays and dictionaries whose reads mostly never throw on null or
 * out-of-range input; they answer false, -1 or a caller-given default instead. Most members are
 * other names that forward to one implementation. GetAt, Last, RemoveLast, TakeAt, AddUnique,
 * EnsureKey and SetValue expect a non-null collection, and the index-based ones among them also
 * expect a valid index.
 */
using System;
using System.Collections;
using System.Collections.Generic;

// Null-safe queries and edits of lists, arrays and dictionaries.
public static class CollectionUtil
{

	// Emptiness
	public static bool IsNullOrEmpty(ICollection collection) { return collection == null || collection.Count == 0; }
	public static bool IsNullOrEmpty<T>(List<T> list) { return list == null || list.Count == 0; }
	/// <summary>
	/// An extension, so it can be called as array.IsNullOrEmpty().
	/// </summary>
	public static bool IsNullOrEmpty<T>(this T[] array) { return array == null || array.Length == 0; }

	public static bool HasAny<T>(ICollection<T> collection) { return collection != null && collection.Count > 0; }

	// Index checks
	public static bool IsInIndex<T>(ICollection<T> collection, int index) { return collection != null && index >= 0 && index < collection.Count; }
	public static bool ContainsIndex<T>(ICollection<T> collection, int index) { return IsInIndex(collection, index); }
	public static bool HasIndex<T>(ICollection<T> collection, int index) { return IsInIndex(collection, index); }
	/// <summary>
	/// Non-generic overload for collections seen only as ICollection.
	/// </summary>
	public static bool IsInIndex(ICollection collection, int index) { return collection != null && index >= 0 && index < collection.Count; }

	// Element access
	public static T GetOrDefault<T>(IList<T> list, int index, T defaultValue = default(T))
	{
		// E.g. with three elements, index 3 or -1 returns defaultValue rather than throwing.
		return list != null && index >= 0 && index < list.Count ? list[index] : defaultValue;
	}
	public static T ElementAtOrDefault<T>(IList<T> list, int index, T defaultValue = default(T)) { return GetOrDefault(list, index, defaultValue); }
	public static T GetAtOrDefault<T>(IList<T> list, int index, T defaultValue = default(T)) { return GetOrDefault(list, index, defaultValue); }
	public static T GetItemAtIndex<T>(IList<T> list, int index, T defaultValue = default(T)) { return GetOrDefault(list, index, defaultValue); }
	/// <summary>
	/// Unchecked: a null list or a bad index throws.
	/// </summary>
	public static T GetAt<T>(IList<T> list, int index) { return list[index]; }

	/// <summary>
	/// value is left untouched on failure, so the caller's own initial value stands.
	/// </summary>
	public static bool TryGetAt<T>(IList<T> list, int index, ref T value)
	{
		if (list == null || index < 0 || index >= list.Count)
		{
			return false;
		}
		value = list[index];
		return true;
	}

	public static T FirstOrDefault<T>(IList<T> list, T defaultValue = default(T)) { return GetOrDefault(list, 0, defaultValue); }
	public static T FirstOrFallback<T>(IList<T> list, T fallback) { return GetOrDefault(list, 0, fallback); }
	public static T GetFirstOrDefault<T>(IList<T> list, T defaultValue = default(T)) { return GetOrDefault(list, 0, defaultValue); }
	public static T PickOrDefault<T>(IList<T> list, T defaultValue = default(T)) { return GetOrDefault(list, 0, defaultValue); }
	/// <summary>
	/// Falls back to default(T), e.g. null or 0.
	/// </summary>
	public static T GetFirst<T>(IList<T> list) { return GetOrDefault(list, 0, default(T)); }

	public static T LastOrDefault<T>(IList<T> list, T defaultValue = default(T))
	{
		// Null is checked first because Count is read; an empty list asks for index -1, which
		// gives defaultValue.
		return list == null ? defaultValue : GetOrDefault(list, list.Count - 1, defaultValue);
	}
	public static T GetLastOrDefault<T>(IList<T> list, T defaultValue = default(T)) { return LastOrDefault(list, defaultValue); }
	// Same fallback as the other copies of the resolution code: the last (largest) entry
	public static T Last<T>(IList<T> list) { return list[list.Count - 1]; }

	// Random element; random is the caller's deterministic source or null for the shared one
	public static T GetRandom<T>(IList<T> list, T defaultValue = default(T), Random random = null)
	{
		// Returns before any draw, so a caller's seeded random is not advanced on empty input.
		if (list == null || list.Count == 0)
		{
			return defaultValue;
		}
		return list[RandomRange.Next(0, list.Count, random)];
	}
	public static T GetRandomElement<T>(IList<T> list, T defaultValue = default(T), Random random = null) { return GetRandom(list, defaultValue, random); }
	public static T GetRandomItem<T>(IList<T> list, T defaultValue = default(T), Random random = null) { return GetRandom(list, defaultValue, random); }
	public static T RandomOrDefault<T>(IList<T> list, T defaultValue = default(T), Random random = null) { return GetRandom(list, defaultValue, random); }

	// Search
	public static int IndexOf<T>(IList<T> list, T item) { return list == null ? -1 : list.IndexOf(item); }
	/// <summary>
	/// Null counts as not containing the item.
	/// </summary>
	public static bool Contains<T>(ICollection<T> collection, T item) { return collection != null && collection.Contains(item); }

	// Adds item unless an equal one is there; true when added
	public static bool AddUnique<T>(IList<T> list, T item, IEqualityComparer<T> comparer = null)
	{
		if (comparer == null)
		{
			// Uses the type's Equals, so reference types without an override compare by identity.
			comparer = EqualityComparer<T>.Default;
		}
		// A linear scan, so each add costs the list's length; list must not be null.
		for (int i = 0; i < list.Count; i++)
		{
			if (comparer.Equals(list[i], item))
			{
				return false;
			}
		}
		list.Add(item);
		return true;
	}
	public static bool AddOnce<T>(IList<T> list, T item, IEqualityComparer<T> comparer = null) { return AddUnique(list, item, comparer); }

	/// <summary>
	/// Duplicates inside items collapse too: list [1] with items [1, 2, 2] becomes [1, 2].
	/// </summary>
	public static void AddRangeUnique<T>(IList<T> list, IEnumerable<T> items, IEqualityComparer<T> comparer = null)
	{
		if (items == null)
		{
			return;
		}
		foreach (T item in items)
		{
			AddUnique(list, item, comparer);
		}
	}

	// Removal
	public static void RemoveAll<T>(IList<T> list, IEnumerable<T> items)
	{
		if (list == null || items == null)
		{
			return;
		}
		foreach (T item in items)
		{
			// Remove drops one occurrence per call, so the empty loop repeats until none is left:
			// [1, 2, 1, 3] minus [1] gives [2, 3].
			while (list.Remove(item))
			{
			}
		}
	}
	public static void RemoveItems<T>(IList<T> list, IEnumerable<T> items) { RemoveAll(list, items); }

	public static T RemoveLast<T>(IList<T> list)
	{
		// An empty list throws here.
		T last = list[list.Count - 1];
		list.RemoveAt(list.Count - 1);
		return last;
	}

	public static T TakeAt<T>(IList<T> list, int index)
	{
		T item = list[index];
		// Later elements shift down one index.
		list.RemoveAt(index);
		return item;
	}

	// Dictionaries: sets value when the key is missing (or always with overwrite); true when the key was there
	public static bool EnsureKey<K, V>(IDictionary<K, V> dictionary, K key, V value, bool overwrite = false)
	{
		// The result reports whether the key was present before the write; e.g. an existing key
		// with overwrite set is replaced and still returns true.
		bool existed = dictionary.ContainsKey(key);
		if (!existed || overwrite)
		{
			dictionary[key] = value;
		}
		return existed;
	}
	/// <summary>
	/// Writes the value like EnsureKey, rather than only checking for the key.
	/// </summary>
	public static bool HasKey<K, V>(IDictionary<K, V> dictionary, K key, V value, bool overwrite = false) { return EnsureKey(dictionary, key, value, overwrite); }
	public static bool AddIfMissing<K, V>(IDictionary<K, V> dictionary, K key, V value, bool overwrite = false) { return EnsureKey(dictionary, key, value, overwrite); }

	public static void SetValue<K, V>(IDictionary<K, V> dictionary, K key, V value)
	{
		// The indexer adds a missing key or replaces an existing value.
		dictionary[key] = value;
	}

	// Sorting
	public static bool IsSorted<T>(IList<T> list) where T : IComparable<T>
	{
		// Null, empty and single-element lists count as sorted, and equal neighbours are allowed.
		if (list == null)
		{
			return true;
		}
		for (int i = 1; i < list.Count; i++)
		{
			if (list[i - 1].CompareTo(list[i]) > 0)
			{
				return false;
			}
		}
		return true;
	}

	public static void SortInPlace<T>(T[] array, Comparison<T> comparison)
	{
		if (array != null)
		{
			// Array.Sort is not stable, so equal elements may change order.
			Array.Sort(array, comparison);
		}
	}
}

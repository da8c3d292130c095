/*
 * Lets callers reuse list and dictionary buffers held in ref fields. Reset creates the buffer when
 * it is null or clears it, then copies source in. Ensure only creates a missing buffer and leaves
 * an existing one untouched. The public names are aliases of these two, and the array helpers hand
 * back the params array itself.
 */
using System.Collections.Generic;

// Reuses list and dictionary buffers: create when missing, clear, refill; and builds argument arrays.
public static class ListUtility
{

	// Creates the list when missing (filled from source); true when it already existed
	static bool Ensure<T>(ref List<T> list, IEnumerable<T> source)
	{
		if (list != null)
		{
			// An existing list stays as it is, and source is then ignored.
			return true;
		}
		// The new list is a copy, so later changes to source do not reach it.
		list = source != null ? new List<T>(source) : new List<T>();
		return false;
	}

	static bool Ensure<K, V>(ref Dictionary<K, V> dictionary, IDictionary<K, V> source)
	{
		if (dictionary != null)
		{
			return true;
		}
		// The copy uses the default key comparer, not the source's.
		dictionary = source != null ? new Dictionary<K, V>(source) : new Dictionary<K, V>();
		return false;
	}

	// Creates or clears the list, then copies source into it
	public static void Reset<T>(ref List<T> list, IEnumerable<T> source = null)
	{
		if (list == null)
		{
			list = new List<T>();
		}
		else if (!ReferenceEquals(list, source))
		{
			list.Clear();
		}
		else
		{
			// list and source are the same object here; clearing would empty source before the
			// copy and leave nothing, so the list is kept as is.
			return;
		}
		if (source != null)
		{
			list.AddRange(source);
		}
	}

	public static void Reset<K, V>(ref Dictionary<K, V> dictionary, IDictionary<K, V> source = null)
	{
		if (dictionary == null)
		{
			dictionary = new Dictionary<K, V>();
		}
		else if (!ReferenceEquals(dictionary, source))
		{
			dictionary.Clear();
		}
		else
		{
			return;
		}
		if (source != null)
		{
			foreach (KeyValuePair<K, V> pair in source)
			{
				// The indexer is used so an existing dictionary keeps its own comparer; pairs
				// whose keys it sees as equal collapse into the last one.
				dictionary[pair.Key] = pair.Value;
			}
		}
	}

	public static void ResetList<T>(ref List<T> list, IEnumerable<T> source = null) { Reset(ref list, source); }
	public static void ClearOrCreate<T>(ref List<T> list, IEnumerable<T> source = null) { Reset(ref list, source); }
	public static void ClearOrCreate<K, V>(ref Dictionary<K, V> dictionary, IDictionary<K, V> source = null) { Reset(ref dictionary, source); }
	public static void CreateFreshList<T>(ref List<T> list, IEnumerable<T> source = null) { Reset(ref list, source); }
	public static void Clear<T>(ref List<T> list, IEnumerable<T> source = null) { Reset(ref list, source); }
	public static void Initialize<T>(ref List<T> list, IEnumerable<T> source = null) { Reset(ref list, source); }
	public static void ResetOrCreate<T>(ref List<T> list, IEnumerable<T> source = null) { Reset(ref list, source); }
	public static void ResetOrCreate<K, V>(ref Dictionary<K, V> dictionary, IDictionary<K, V> source = null) { Reset(ref dictionary, source); }
	public static void ResetDictionary<K, V>(ref Dictionary<K, V> dictionary, IDictionary<K, V> source = null) { Reset(ref dictionary, source); }

	public static bool EnsureCreated<T>(ref List<T> list, IEnumerable<T> source = null) { return Ensure(ref list, source); }
	public static bool EnsureCreated<K, V>(ref Dictionary<K, V> dictionary, IDictionary<K, V> source = null) { return Ensure(ref dictionary, source); }
	public static bool EnsureList<T>(ref List<T> list, IEnumerable<T> source = null) { return Ensure(ref list, source); }
	public static bool EnsureDictionary<K, V>(ref Dictionary<K, V> dictionary, IDictionary<K, V> source = null) { return Ensure(ref dictionary, source); }
	public static bool EnsureExists<K, V>(ref Dictionary<K, V> dictionary, IDictionary<K, V> source = null) { return Ensure(ref dictionary, source); }

	// Argument arrays (e.g. for localized texts)
	public static T[] ToArray<T>(params T[] items) { return items; }
	/// <summary>
	/// Called with an existing array, this returns the same array, not a copy; called with no
	/// items, it returns an empty array.
	/// </summary>
	public static T[] MakeArray<T>(params T[] items) { return items; }
	public static T[] Combine<T>(params T[] items) { return items; }
	public static T[] CreateArgs<T>(params T[] items) { return items; }
	public static T[] MPKAKOHGKDN<T>(params T[] items) { return items; }
}

using System.Globalization;
using Newtonsoft.Json;

// Named settings kept as text (StorableKeyValue), saved in PlayerPrefs by KeyedStore; objects are kept as JSON.
public class ConfigStore : KeyedStore<StorableKeyValue>
{
	public string GetString(string key, string defaultValue = null)
	{
		StorableKeyValue entry = FindByName(key, false);
		return entry != null ? entry.ValueStr : defaultValue;
	}

	public void SetString(string key, string value, bool save = true)
	{
		StorableKeyValue entry = FindByName(key, false);
		if (entry == null)
		{
			// Added unsorted and without saving; the save flag below decides whether anything is
			// written.
			Add(new StorableKeyValue(key, value), false, false, false, -1);
		}
		else
		{
			entry.ValueStr = value;
		}
		if (save)
		{
			Save();
		}
	}

	public int GetInt(string key, int defaultValue = 0)
	{
		int value;
		// A missing or unparsable value yields defaultValue; the invariant culture matches how
		// SetInt writes.
		return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public void SetInt(string key, int value, bool save = true)
	{
		SetString(key, value.ToString(CultureInfo.InvariantCulture), save);
	}

	// True once the setting has reached max; else counts one more and answers false.
	public bool GetBool(string key, int max = 1, bool save = true)
	{
		// With max 3, the first three calls store 1, 2 and 3 and return false; every call after
		// that returns true.
		int count = GetInt(key, 0);
		if (count >= max)
		{
			return true;
		}
		SetInt(key, count + 1, save);
		return false;
	}

	public bool TryGet<T2>(string key, ref T2 value)
	{
		return TryDeserialize(GetString(key, null), ref value);
	}

	public void Set<T2>(string key, T2 value, bool save = true)
	{
		SetString(key, JsonConvert.SerializeObject(value), save);
	}
}

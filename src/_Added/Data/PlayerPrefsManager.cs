/*
 * Every read, write and delete passes its key through BuildDemoPath, which returns it unchanged
 * here, so a subclass that overrides it moves all values at once. Writes call PlayerPrefs.Save
 * right away. Longs are kept as invariant-culture text, since PlayerPrefs holds only ints, floats
 * and strings.
 */
using System.Globalization;
using UnityEngine;

// Values kept straight in PlayerPrefs.
public class PlayerPrefsManager : MonoBehaviour
{
	/// <summary>
	/// Set by the constructor; GetInstance returns the last constructed manager.
	/// </summary>
	private static PlayerPrefsManager instance;

	public PlayerPrefsManager()
	{
		instance = this;
	}

	public static PlayerPrefsManager GetInstance()
	{
		return instance;
	}

	protected virtual string BuildDemoPath(string key, bool shared = false)
	{
		return key;
	}

	protected virtual string BuildMultiplayerPath(string key, bool shared = false) { return BuildDemoPath(key, shared); }
	protected virtual string BuildTournamentPath(string key, bool shared = false) { return BuildDemoPath(key, shared); }
	protected virtual string BuildAccountPath(string key, bool shared = false) { return BuildDemoPath(key, shared); }

	// The text kept under key, or defaultValue.
	public virtual string BuildBaseUrl(string key, string defaultValue = null, bool shared = false)
	{
		return PlayerPrefs.GetString(BuildDemoPath(key, shared), defaultValue);
	}

	public virtual string BuildAccountUrl(string key, string defaultValue = null, bool shared = false) { return BuildBaseUrl(key, defaultValue, shared); }
	public virtual string BuildUrl(string key, string defaultValue = null, bool shared = false) { return BuildBaseUrl(key, defaultValue, shared); }

	public virtual void WriteValue(string key, string value)
	{
		// Writes always build the key with shared false; in this class that is the same key a
		// shared read uses.
		PlayerPrefs.SetString(BuildDemoPath(key, false), value);
		PlayerPrefs.Save();
	}

	public virtual void SetStringValue(string key, string value) { WriteValue(key, value); }
	public virtual void StoreEntry(string key, string value) { WriteValue(key, value); }
	public virtual void StoreValue(string key, string value) { WriteValue(key, value); }
	public virtual void StoreSetting(string key, string value) { WriteValue(key, value); }

	// Deletes the value kept under key.
	public virtual void OpenPath(string key, bool shared = false)
	{
		PlayerPrefs.DeleteKey(BuildDemoPath(key, shared));
	}

	public virtual void LoadPath(string key, bool shared = false) { OpenPath(key, shared); }
	public virtual void OpenPathOnce(string key, bool shared = false) { OpenPath(key, shared); }

	public int GetInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(BuildDemoPath(key, false), defaultValue);
	}

	public void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(BuildDemoPath(key, false), value);
		PlayerPrefs.Save();
	}

	public long GetLong(string key, long defaultValue = 0)
	{
		long value;
		// A missing key reads as null and text that is not a whole number fails to parse; both
		// give defaultValue. E.g. "5000000000" parses to 5000000000, beyond int range.
		return long.TryParse(BuildBaseUrl(key, null, false), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public void SetLong(string key, long value)
	{
		// Invariant culture keeps the text parseable by GetLong whatever the device's culture.
		WriteValue(key, value.ToString(CultureInfo.InvariantCulture));
	}
}

/*
 * Each stat is a PlayerStat holding text; numeric accessors parse it with the invariant culture
 * and write it back through SetString. SetString adds the stat when none of that name exists, else
 * replaces its text, then calls the store's Save when save is set, so callers can pass false to
 * batch changes and save once. The other methods build counters, maxima and first-time checks on
 * these accessors.
 */
using System.Globalization;
using UnityEngine;

// The player's statistics: named values kept as text (PlayerStat), saved in PlayerPrefs by KeyedStore.
public class ReportingBase : KeyedStore<PlayerStat>
{
	public string GetString(string statName, string defaultValue = null)
	{
		PlayerStat stat = FindByName(statName, false);
		// A missing stat gives defaultValue.
		return stat != null ? stat.ValueStr : defaultValue;
	}

	public string GetStringStat(string statName, string defaultValue = null) { return GetString(statName, defaultValue); }

	public void SetString(string statName, string value, bool save = true)
	{
		PlayerStat stat = FindByName(statName, false);
		if (stat == null)
		{
			Add(new PlayerStat(statName, value), false, false, false, -1);
		}
		else
		{
			stat.ValueStr = value;
		}
		if (save)
		{
			Save();
		}
	}

	public void SetValue(string statName, string value, bool save = true) { SetString(statName, value, save); }
	public void SetStat(string statName, string value, bool save = true) { SetString(statName, value, save); }

	public long GetLong(string statName, long defaultValue = 0)
	{
		long value;
		// Missing stats and text that is not a whole number, e.g. "abc", give defaultValue.
		return long.TryParse(GetString(statName, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public void SetLong(string statName, long value, bool save = true)
	{
		SetString(statName, value.ToString(CultureInfo.InvariantCulture), save);
	}

	public int GetInt(string statName, int defaultValue = 0)
	{
		// The cast keeps only the low 32 bits: a stored 3000000000 reads as -1294967296.
		return (int)GetLong(statName, defaultValue);
	}

	public int GetValue(string statName, int defaultValue = 0) { return GetInt(statName, defaultValue); }
	public int GetIntStat(string statName, int defaultValue = 0) { return GetInt(statName, defaultValue); }
	public int GetMatchCompleted(string statName, int defaultValue = 0) { return GetInt(statName, defaultValue); }

	public void SetInt(string statName, int value, bool save = true)
	{
		SetLong(statName, value, save);
	}

	public void SaveInt(string statName, int value, bool save = true) { SetInt(statName, value, save); }
	public void StoreInt(string statName, int value, bool save = true) { SetInt(statName, value, save); }
	public void UpdateInt(string statName, int value, bool save = true) { SetInt(statName, value, save); }
	public void SetIntStat(string statName, int value, bool save = true) { SetInt(statName, value, save); }
	public void SetStoredValue(string statName, int value, bool save = true) { SetInt(statName, value, save); }

	public void IncrementStat(string statName, int increment = 1, int defaultValue = 0, bool save = true)
	{
		// A missing stat starts from defaultValue: with the defaults it is stored as "1" on the
		// first call.
		SetInt(statName, GetInt(statName, defaultValue) + increment, save);
	}

	/// <summary>
	/// Lets a call such as IncrementStat("Wins", 2, false) pass save without a default; a bool
	/// cannot go to the int parameter, so this overload is picked.
	/// </summary>
	public void IncrementStat(string statName, int increment, bool save) { IncrementStat(statName, increment, 0, save); }

	public void AddToCounter(string statName, long amount, bool save = true)
	{
		// Works in long, so a counter can grow past int range; AddToScore widens its int amount.
		SetLong(statName, GetLong(statName, 0) + amount, save);
	}

	public void AddToScore(string statName, int amount, bool save = true) { AddToCounter(statName, amount, save); }

	// Keeps the highest value reached.
	public void SetStatMax(string statName, int value, bool save = true)
	{
		// A stat not yet stored takes any value, even a negative one; a stored one only rises,
		// e.g. 10 stays 10 when 7 is given.
		if (FindByName(statName, false) == null || value > GetInt(statName, 0))
		{
			SetInt(statName, value, save);
		}
	}

	// True once the stat has reached max; else counts one more and answers false
	public bool CheckAndIncrementStat(string statName, int max = 1, bool save = true)
	{
		int count = GetInt(statName, 0);
		// With max 1 the first call sees 0, stores 1 and answers false; later calls answer true
		// without counting.
		if (count >= max)
		{
			return true;
		}
		SetInt(statName, count + 1, save);
		return false;
	}

	/// <summary>
	/// These aliases count up too, so even HasKey or GetBool changes the stat when it is below max.
	/// </summary>
	public bool CheckFlag(string statName, int max = 1, bool save = true) { return CheckAndIncrementStat(statName, max, save); }
	public bool CheckMigrationFlag(string statName, int max = 1, bool save = true) { return CheckAndIncrementStat(statName, max, save); }
	public bool HasKey(string statName, int max = 1, bool save = true) { return CheckAndIncrementStat(statName, max, save); }
	public bool IsFlagSet(string statName, int max = 1, bool save = true) { return CheckAndIncrementStat(statName, max, save); }
	public bool GetBool(string statName, int max = 1, bool save = true) { return CheckAndIncrementStat(statName, max, save); }

	// Writes every stat now (no Steam in this build: the stats live in PlayerPrefs only).
	public void SyncSteamStats()
	{
		Save();
		Debug.LogFormat("{0} > {1} stats saved", name, Count());
	}
}

/*
 * Persists game settings as integers in two key-value stores, LocalizationKeyProvider and
 * DeviceReporter, with each flag kept as 0 or 1. Most setters read the current value through the
 * matching getter and write only when the new value differs, so repeating a value causes no write.
 * The constructor stores the new object in a static field that every static accessor returns. That
 * field is null until a PageCache is built, and each later construction replaces it.
 */
using UnityEngine;
using Newtonsoft.Json;
using Opencoding.Console;

public class PageCache : GameSettingsBase
{
	private static PageCache instance;

	public static PageCache Instance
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

	public PageCache()
	{
		Instance = this;
	}

	public static PageCache GetInstance()
	{
		return instance;
	}

	public static PageCache GetSharedInstance()
	{
		return instance;
	}

	public static PageCache GetCachedInstance()
	{
		return instance;
	}

	public void SetVisualsEnabled(bool enabled)
	{
		// GV defaults to 0, so an unset key reads as disabled. Unlike the other setters here, this
		// write passes false as its third argument.
		bool current = LocalizationKeyProvider.GetInstance().GetInt("GV", 0) == 1;
		if (enabled == current)
		{
			return;
		}
		LocalizationKeyProvider.GetInstance().SetInt("GV", (!enabled) ? 0 : 1, false);
	}

	public void SetLastLevel(int level)
	{
		// GetLastLevel falls back to -1, so with LR unset, SetLastLevel(-1) writes nothing while
		// SetLastLevel(3) stores 3.
		int current = this.GetLastLevel();
		if (level != current)
		{
			DeviceReporter.Instance.SetInt("LR", level, true);
		}
	}

	public void SetSelectionSuffix(bool value)
	{
		bool current = LocalizationKeyProvider.GetInstance().GetInt("{0}_{1}", 0) == 1;
		if (value == current)
		{
			return;
		}
		LocalizationKeyProvider.GetInstance().SetInt("{0}_{1}", (!value) ? 0 : 1, true);
	}

	public bool IsProUnlockButtonDisabled()
	{
		// The default is 1, so the button counts as disabled only when 0 has been stored
		// explicitly.
		return LocalizationKeyProvider.GetInstance().GetInt("FeatureUnlockIAPPanel_UnlockProButtonClick", 1) == 0;
	}

	public int GetUnlockPoints()
	{
		// The shared config is fetched on every call, even when UP is already stored. It is used
		// only as the fallback, so an unset UP reads as InitUnlockPoints.
		SharedConfigManager.SharedGameConfig current = SharedConfigManager.Instance.GetSharedConfig();
		return LocalizationKeyProvider.Instance.GetInt("UP", current.InitUnlockPoints);
	}

	public void SetActionCategory(int category)
	{
		int current = this.GetUnlockPoints();
		if (category != current)
		{
			LocalizationKeyProvider.Instance.SetInt("Unable to find {0} action category config!", category, true);
		}
	}

	public int GetMultiplayerLoading()
	{
		return DeviceReporter.GetInstance().GetInt("Multiplayer/Loading", -1);
	}

	public void SetMigrationStep(int value)
	{
		int current = this.GetMultiplayerLoading();
		if (value != current)
		{
			DeviceReporter.FetchInstance().SetInt("{0} > Alpha 13 migration DONE!", value, true);
		}
	}

	public int GetLastLevel()
	{
		return DeviceReporter.Instance.GetInt("LR", -1);
	}

	public void SetDisconnectState(bool value)
	{
		bool current = this.IsDisconnected();
		if (value == current)
		{
			return;
		}
		// Each true or false maps to 1 or 0. IsDisconnected treats any stored value other than 1
		// as false.
		LocalizationKeyProvider.Instance.SetInt("DC", (!value) ? 0 : 1, true);
	}

	public bool IsDisconnected()
	{
		return LocalizationKeyProvider.Instance.GetInt("DC", 0) == 1;
	}

	public void SetGameRound(int value)
	{
		int current = this.GetGameRound();
		if (value != current)
		{
			DeviceReporter.Instance.SetInt("GR", value, true);
		}
	}

	public int GetGameRound()
	{
		return DeviceReporter.Instance.GetInt("GR", -1);
	}

	public void SetSubtitleIndex(int index)
	{
		int current = this.GetSubtitleIndex();
		if (index != current)
		{
			DeviceReporter.ReadInstance().SetInt("{0} > {1}.SetGameScreenSubtitle not defined!", index, true);
		}
	}

	public int GetSubtitleIndex()
	{
		return DeviceReporter.Instance.GetInt("{0} > {1}.SetGameScreenSubtitle not defined!", -1);
	}

	public void SetUnlockPoints(int points)
	{
		int current = this.GetUnlockPoints();
		if (points != current)
		{
			LocalizationKeyProvider.Instance.SetInt("UP", points, true);
		}
	}

	public bool IsWithinInitialUnlockPoints(int points)
	{
		// This and IsWithinUnlockPoints make the same comparison. With 5 stored points, 5 gives
		// true and 6 gives false. IsAboveUnlockPoints returns exactly the opposite.
		return points <= this.GetUnlockPoints();
	}

	public bool IsWithinUnlockPoints(int points)
	{
		return points <= this.GetUnlockPoints();
	}

	public bool IsAboveUnlockPoints(int points)
	{
		return points > this.GetUnlockPoints();
	}

	public int GetTimerDisplay()
	{
		return DeviceReporter.Instance.GetInt("{0:D2}:{1:D2}", -1);
	}

	public bool IsPromptAllowed()
	{
		// On every platform except WSAPlayerX64, prompts are always allowed. Only there does the
		// PR flag decide.
		if (DemoTextProvider.FetchInstance().GetBasePlatform() != RuntimePlatform.WSAPlayerX64)
		{
			return true;
		}
		return this.IsPromoEnabled();
	}

	public bool IsPromptAllowedOnDevice()
	{
		// Same rule as IsPromptAllowed, but here Android is the platform that defers to the PR
		// flag.
		if (DemoTextProvider.Instance.GetBasePlatform() != RuntimePlatform.Android)
		{
			return true;
		}
		return this.IsPromoEnabled();
	}

	public bool IsPromoEnabled()
	{
		return LocalizationKeyProvider.Instance.GetInt("PR", 0) == 1;
	}

	public void SetPromoEnabled(bool enabled)
	{
		bool current = this.IsPromoEnabled();
		if (enabled == current)
		{
			return;
		}
		LocalizationKeyProvider.Instance.SetInt("PR", (!enabled) ? 0 : 1, true);
	}

	public bool IsPlayerPrepared()
	{
		// PP and Selected both default to 1, so an unset key reads as true.
		return LocalizationKeyProvider.Instance.GetInt("PP", 1) == 1;
	}

	public bool IsSelected()
	{
		return LocalizationKeyProvider.Instance.GetInt("Selected", 1) == 1;
	}
}

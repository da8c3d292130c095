/*
 * Holds the shared game configuration: progression thresholds, league scores, unlock-point
 * rewards, customization prices, purchase products and AI size limits. GetSharedConfig loads it
 * lazily from player prefs under SGCS. It keeps the serialized default unless the stored copy has
 * a higher version, and caches the result behind a loaded flag. SaveSharedConfig and
 * UpdateSharedConfigIfNewer replace the cache and persist it. The level, league and chapter reward
 * getters each map their input to an index and share one linear formula, scaled by a
 * device-dependent multiplier.
 */
using Gladiabots;
using Newtonsoft.Json;
using System;
using UnityEngine;

public class SharedConfigManager : MonoBehaviour
{
	[Serializable]
	public struct SharedGameConfig
	{
		/// <summary>
		/// Compared against the default and incoming configs; a config replaces the current one
		/// only when its Version is strictly higher.
		/// </summary>
		public int Version;

		public int InitUnlockPoints;

		public float FreeAccountUnlockPointsRewardMultiplier;

		public int DefaultXPLevel;

		public int XPLevelFirstThreshold;

		public int XPLevelThresholdIncrement;

		public int XPLevelMaxThreshold;

		public int LevelUpUnlockPointsRewardStart;

		public int LevelUpUnlockPointsRewardInc;

		public int DefaultLeague;

		public int InitEloRating;

		public int LeaguePromotionUnlockPointsRewardStart;

		public int LeaguePromotionUnlockPointsRewardInc;

		public LeagueConfig[] LeagueConfigs;

		public int CampaignChaterUnlockPointsRewardStart;

		public int CampaignChaterUnlockPointsRewardInc;

		public int SteamDLCUnlockPointsReward;

		public CustomizationItemCategory[] CustomizationItemCategories;

		public UnlockPointsIAPProduct[] UnlockPointsIAPProducts;

		public int EditorMaxAISize;

		public int CommitMaxAISize;

		public int CommitMaxTeamAISize;

		public int CommitMaxBotAICount;

		public int RuntimeMaxEvaluableNodeCount;
	}

	[Serializable]
	public struct UnlockPointsIAPProduct
	{
		public string ProductID;

		public int Reward;

		public int Bonus;
	}

	[Serializable]
	public struct LeagueConfig
	{
		public int League;

		public int PromotionScore;

		public int DemotionScore;
	}

	[Serializable]
	public struct CustomizationItemCategory
	{
		public string Category;

		public int[] TierPrices;
	}

	public const string SharedConfigStorageKey = "SGCS";

	[SerializeField]
	private GladiabotsConfig appConfig;

	[SerializeField]
	private GladiabotsGameConfig gameConfig;

	[SerializeField]
	private GladiabotsEditorConfig editorConfig;

	[SerializeField]
	private DefaultSharedConfig defaultSharedConfig;

	private SharedGameConfig sharedConfig;

	/// <summary>
	/// Marks sharedConfig as valid, so prefs are read and parsed at most once until a save replaces
	/// the cache.
	/// </summary>
	private bool sharedConfigLoaded;

	private float GetRewardMultiplier()
	{
		SharedGameConfig config = GetSharedConfig();
		// When IsPromptAllowedOnDevice is false the free-account multiplier applies; otherwise
		// rewards are unscaled (1).
		return (!PageCache.Instance.IsPromptAllowedOnDevice()) ? config.FreeAccountUnlockPointsRewardMultiplier : 1f;
	}

	public int GetLevelUpUnlockPoints(int level)
	{
		SharedGameConfig config = GetSharedConfig();
		int rewardStart = config.LevelUpUnlockPointsRewardStart;
		int rewardInc = config.LevelUpUnlockPointsRewardInc;
		// Level is shifted down by one, so level 2 maps to index 1 and earns exactly
		// LevelUpUnlockPointsRewardStart before the multiplier.
		return ComputeRewardPoints(level - 1, rewardStart, rewardInc);
	}

	public GladiabotsConfig AppConfig => appConfig;

	public void SaveSharedConfig(SharedGameConfig config)
	{
		sharedConfig = config;
		// Set before writing, so later reads use this value directly instead of reloading from
		// prefs.
		sharedConfigLoaded = true;
		string text = JsonConfigSerializer.CIHEHDGHNPC<SharedGameConfig>(config, (JsonSerializerSettings)null);
		PlayerPrefsManager.GetInstance().WriteValue("SGCS", text);
	}

	public static SharedConfigManager Instance { get; private set; }

	/// <summary>
	/// Each constructed instance overwrites the static Instance, so Instance, GetInstance and
	/// GetSingleton return the most recently created one.
	/// </summary>
	public SharedConfigManager()
	{
		Instance = this;
	}

	public void UpdateSharedConfigIfNewer(SharedGameConfig newConfig)
	{
		// Equal versions are ignored, so re-sending the current config does nothing.
		if (GetSharedConfig().Version >= newConfig.Version)
		{
			return;
		}
		Debug.LogFormat("Updating shared game config to version {0}", newConfig.Version);
		SaveSharedConfig(newConfig);
		// Settings are re-initialized only after the new config is cached, so they read the
		// updated values.
		SettingsManager.Instance.InitializeUpdatables();
		SettingsManager.Instance.InitializeUnits();
	}

	public SharedGameConfig GetSharedConfig()
	{
		if (!sharedConfigLoaded)
		{
			string text = (string)PlayerPrefsManager.GetInstance().BuildBaseUrl("SGCS", (string)null, false);
			if (!StringUtil.IsNullOrEmpty(text) && JsonConfigSerializer.TryDeserialize<SharedGameConfig>(text, ref sharedConfig, (JsonSerializerSettings)null))
			{
				// A stored copy is kept only if it is newer than the built-in default; for
				// example, stored version 3 with default version 5 yields the default.
				if (sharedConfig.Version <= defaultSharedConfig.Config.Version)
				{
					sharedConfig = defaultSharedConfig.Config;
				}
			}
			else
			{
				// Empty prefs or a failed parse also fall back to the default.
				sharedConfig = defaultSharedConfig.Config;
			}
			sharedConfigLoaded = true;
		}
		return sharedConfig;
	}

	public int GetLeagueRewardPoints(int league)
	{
		SharedGameConfig config = GetSharedConfig();
		int rewardStart = config.LeaguePromotionUnlockPointsRewardStart;
		int rewardInc = config.LeaguePromotionUnlockPointsRewardInc;
		// The index counts leagues above DefaultLeague: with DefaultLeague 1, promotion to league
		// 2 gives index 1 and the start reward.
		return ComputeRewardPoints(league - config.DefaultLeague, rewardStart, rewardInc);
	}

	public UnlockPointsIAPProduct FindIapProductById(string productId)
	{
		SharedGameConfig config = GetSharedConfig();
		UnlockPointsIAPProduct[] unlockPointsIAPProducts = config.UnlockPointsIAPProducts;
		foreach (UnlockPointsIAPProduct unlockPointsIAPProduct in unlockPointsIAPProducts)
		{
			if (unlockPointsIAPProduct.ProductID == productId)
			{
				return unlockPointsIAPProduct;
			}
		}
		// No match returns the default struct (null ProductID, zero Reward and Bonus) without
		// logging.
		return default(UnlockPointsIAPProduct);
	}

	public GladiabotsGameConfig GameConfig => gameConfig;

	private int ComputeRewardPoints(int index, int rewardStart, int rewardInc)
	{
		// Linear in index, with index 1 giving rewardStart: start 100, inc 20 and index 3 give
		// 140, and a multiplier of 0.5 rounds that to 70.
		return SnapMath.RoundToInt(GetRewardMultiplier() * (float)(rewardStart + (index - 1) * rewardInc));
	}

	public int GetSharedConfigVersion()
	{
		return GetSharedConfig().Version;
	}

	public CustomizationItemCategory FindCustomizationCategoryOrLog(string category)
	{
		SharedGameConfig config = GetSharedConfig();
		CustomizationItemCategory[] customizationItemCategories = config.CustomizationItemCategories;
		foreach (CustomizationItemCategory customizationItemCategory in customizationItemCategories)
		{
			if (customizationItemCategory.Category == category)
			{
				return customizationItemCategory;
			}
		}
		// Unlike the product lookup, a missing category is logged as an error before the default
		// struct (null Category and TierPrices) is returned.
		Debug.LogErrorFormat("Unable to find \"{0}\" customization item category!", category);
		return default(CustomizationItemCategory);
	}

	public int GetCampaignChapterPoints(int chapter)
	{
		SharedGameConfig config = GetSharedConfig();
		int campaignChaterUnlockPointsRewardStart = config.CampaignChaterUnlockPointsRewardStart;
		int campaignChaterUnlockPointsRewardInc = config.CampaignChaterUnlockPointsRewardInc;
		// The chapter number is used as the index directly, so chapter 1 earns the start reward.
		return ComputeRewardPoints(chapter, campaignChaterUnlockPointsRewardStart, campaignChaterUnlockPointsRewardInc);
	}

	public static SharedConfigManager GetInstance() => Instance;

	public static SharedConfigManager GetSingleton() => Instance;

	public GladiabotsConfig GetAppConfig() => AppConfig;

	public GladiabotsGameConfig GetGameConfig() => GameConfig;

	public GladiabotsGameConfig GetGameConfigAlt() => GameConfig;

	public SharedGameConfig LoadPrimaryConfig() => GetSharedConfig();
}

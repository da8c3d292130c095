/*
 * Unity component that serves as a static singleton and decides whether features are unlocked,
 * enabled or usable. When a feature is locked, it either shows an informational dialog or opens
 * the in-app purchase unlock prompt. The constructor registers the instance, and Start snapshots
 * which FeatureId values IsFeatureUnlocked reports as unlocked. Unlock checks combine a PageCache
 * prompt flag with ConditionGate lookups. The gate methods store a per-feature counter through
 * DeviceReporter to decide whether a dialog was already shown. Config lookups scan the
 * inspector-edited featureConfigs array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FeatureUnlockManager : MonoBehaviour
{
	/// <summary>
	/// Gate keys are built from the member name via ToString, so renaming a member changes its
	/// stored key. Reordering members shifts the numeric values that code casts to FeatureId.
	/// </summary>
	public enum FeatureId
	{
		None,
		Blueprints_DEPRECATED,
		AIEditor,
		SoloMissions,
		MultiplayerMode,
		SandboxMode,
		BotClass_Assault,
		BotClass_Shotgun,
		BotClass_MachineGun,
		BotClass_Sniper,
		AI_BotClasses,
		AI_CurrentAction,
		AI_BotTag,
		AI_TeamTag,
		PrivateMatches,
		TeamSetup,
		CollectionCampaign,
		DominationCampaign,
		EliminationCampaign,
		ReplayMatches,
		UnrankedMatches,
		CampaignChapters2_5_DEPRECATED,
		ExclusiveSkins,
		PlayerStats,
		AdvancedSkins,
		FaceBookConnectRequired,
		LevelsTooLowToPlayMultiplayer,
		NotEnoughLevelsOnCampaign,
		NotEnoughSlotsUnlocked,
		NotEnoughLevelsOnCampaignSinceDisplayed,
		InvalidAIName,
		NotEnoughLevelsUnlocked,
		DominationOnce,
		TooSoonToPlayDomination,
		CollectionCampaignOutsideTournament,
		InvalidAINameMenuMultiplayer,
		MultiplayerUnlocked,
		MultiplayerLocked,
		PlayerProfile,
		CommunityMaps,
		Guilds,
	}

	/// <summary>
	/// Serialized inspector entry that pairs a feature with its store product ID and icon.
	/// </summary>
	[Serializable]
	public struct FeatureConfig
	{
		public FeatureId Feature;

		public string ProductID;

		public Sprite Icon;
	}

	/// <summary>
	/// Each construction overwrites this, so Instance returns the most recently constructed
	/// component.
	/// </summary>
	private static FeatureUnlockManager instance;

	[SerializeField]
	private string proProductID;

	[SerializeField]
	private FeatureConfig[] featureConfigs;

	/// <summary>
	/// Null until Start runs.
	/// </summary>
	private FeatureId[] allFeatures;

	/// <summary>
	/// Snapshot taken in Start. Later unlocks do not update it.
	/// </summary>
	private List<FeatureId> unlockedFeatures;

	/// <summary>
	/// Returns the same field as ReadProProductId and ReadProductId.
	/// </summary>
	public string ProductId => proProductID;

	public FeatureConfig[] FeatureConfigs => featureConfigs;

	public static FeatureUnlockManager Instance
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

	/// <summary>
	/// Registering here makes Instance non-null as soon as the component is created, before Start.
	/// </summary>
	public FeatureUnlockManager()
	{
		Instance = this;
	}

	private void Start()
	{
		allFeatures = EnumUtility.GetValues<FeatureId>();
		ListUtility.Initialize<FeatureId>(ref unlockedFeatures, null);
		// Each feature that is unlocked at startup is added once, in enum order.
		for (int i = 0; i < allFeatures.Length; i++)
		{
			FeatureId feature = allFeatures[i];
			if (IsFeatureUnlocked(feature))
			{
				unlockedFeatures.Add(feature);
			}
		}
	}

	/// <summary>
	/// Thin wrapper over ShowFeatureGate with fixed dialog text. The stored key depends only on the
	/// feature, so wrappers for the same feature share dialog state.
	/// </summary>
	public void RequestShotgunTutorial(IapService.UnlockSource source, Action onUnlocked)
	{
		ShowFeatureGate(FeatureId.BotClass_Shotgun, source, "Common", "Tutorial", onUnlocked);
	}

	/// <summary>
	/// Features outside the listed cases always return true. A listed feature needs the device
	/// prompt flag to be false and a ConditionGate key for that feature.
	/// </summary>
	public bool CanUseFeature(FeatureId feature)
	{
		switch (feature)
		{
		case (FeatureId)(-35):
		case (FeatureId)(-33):
		case (FeatureId)(-32):
		case (FeatureId)(-31):
		case (FeatureId)(-29):
		case (FeatureId)(-26):
		case (FeatureId)(-25):
		case FeatureId.BotClass_Shotgun:
			return !PageCache.GetCachedInstance().IsPromptAllowedOnDevice() && ConditionGate.Instance.HasKey(feature);
		default:
			return true;
		}
	}

	/// <summary>
	/// Returns an empty string for every feature, as do GetFeatureTitle and GetFeatureTooltip.
	/// </summary>
	public string GetFeatureSubtitle(FeatureId feature)
	{
		return string.Empty;
	}

	/// <summary>
	/// This method, ListFeatureConfigs, FetchFeatureConfigs and FeatureConfigs all return the same
	/// array reference, so changes made by a caller alter the serialized configs.
	/// </summary>
	public FeatureConfig[] ReadFeatureConfigs()
	{
		return featureConfigs;
	}

	/// <summary>
	/// Linear scan that returns the first matching entry it visits. With no match, it logs an error
	/// and returns a default config: Feature None, with null ProductID and Icon.
	/// </summary>
	public FeatureConfig FindFeatureConfig(FeatureId feature)
	{
		for (int i = 1; i < featureConfigs.Length; i++)
		{
			FeatureConfig result = featureConfigs[i];
			if (result.Feature == feature)
			{
				return result;
			}
		}
		Debug.LogErrorFormat("{0}_demo", feature.ToString());
		return default(FeatureConfig);
	}

	public void ShowSoloMissionsGate(IapService.UnlockSource source, Action onUnlocked)
	{
		ShowFeatureGate(FeatureId.SoloMissions, source, "UGV", "TMD_{0}_{1}", onUnlocked);
	}

	public void ShowDuplicateFolderPrompt(IapService.UnlockSource source, Action onUnlocked)
	{
		ShowFeatureGate((FeatureId)34, source, "DuplicateFolderNameInput", "_AltColor4", onUnlocked);
	}

	public void ShowLargeDownloadGate(IapService.UnlockSource source, Action onUnlocked)
	{
		ShowFeatureGateDaily((FeatureId)109, source, "A1200Mb", "Y", onUnlocked);
	}

	public FeatureConfig[] ListFeatureConfigs()
	{
		return featureConfigs;
	}

	/// <summary>
	/// A listed feature is enabled when prompts are allowed or ConditionGate reports its kind as
	/// missing. Every other feature is enabled.
	/// </summary>
	public bool IsEnabledForPlayer(FeatureId feature)
	{
		switch (feature)
		{
		case FeatureId.BotClass_Shotgun:
		case (FeatureId)28:
		case (FeatureId)30:
		case (FeatureId)31:
		case (FeatureId)32:
		case (FeatureId)34:
		case (FeatureId)37:
		case (FeatureId)38:
			return PageCache.Instance.IsPromptAllowed() || ConditionGate.GetInstance().IsMissingKind(feature);
		default:
			return true;
		}
	}

	public string GetFeatureTitle(FeatureId feature)
	{
		return string.Empty;
	}

	public void ShowReplayMatchesGate(IapService.UnlockSource source, Action onUnlocked)
	{
		ShowFeatureGate(FeatureId.ReplayMatches, source, "Unlock", "ReplayMatchesPreviewDisclaimer", onUnlocked);
	}

	public string ReadProProductId()
	{
		return proProductID;
	}

	/// <summary>
	/// Same rule as IsEnabledForPlayer, using a different case list and the cached PageCache and
	/// current ConditionGate instances.
	/// </summary>
	public bool IsFeatureOwnedByPlayer(FeatureId feature)
	{
		switch (feature)
		{
		case (FeatureId)109:
		case (FeatureId)111:
		case (FeatureId)112:
		case (FeatureId)113:
		case (FeatureId)115:
		case (FeatureId)118:
		case (FeatureId)119:
		case FeatureId.SandboxMode:
			return PageCache.GetCachedInstance().IsPromptAllowed() || ConditionGate.GetCurrentInstance().IsMissingKind(feature);
		default:
			return true;
		}
	}

	public void ShowTrainingMissionsGate(IapService.UnlockSource source, Action onUnlocked)
	{
		ShowFeatureGateDaily((FeatureId)36, source, "Unlock", "TML_{0}_{1}", onUnlocked);
	}

	public string ReadProductId()
	{
		return proProductID;
	}

	public static FeatureUnlockManager GetInstance()
	{
		return instance;
	}

	public string GetFeatureTooltip(FeatureId feature)
	{
		return string.Empty;
	}

	public void ShowTrainingScreenCounter(IapService.UnlockSource source, Action onUnlocked)
	{
		ShowFeatureGateDaily((FeatureId)59, source, "TrainingMissionsScreenShowCount", "{0}{1}", onUnlocked);
	}

	public void ShowPrivateMatchesGate(IapService.UnlockSource source, Action onUnlocked)
	{
		ShowFeatureGate(FeatureId.PrivateMatches, source, "Unlock", "PrivateMatchesPreviewDisclaimer", onUnlocked);
	}

	/// <summary>
	/// The dialog counter is stored under "FFP_&lt;FeatureName&gt;", for example "FFP_SandboxMode".
	/// A stored 0 shows the dialog, records the current GL count and runs the callback. A stored
	/// value equal to the current count runs the callback silently. For example, a first call at
	/// count 3 stores 3, and later calls at count 3 pass. Once the count reads 4, the unlock prompt
	/// opens instead.
	/// </summary>
	public void ShowFeatureGate(FeatureId feature, IapService.UnlockSource source, string title, string message, Action onUnlocked = null)
	{
		bool unlocked = IsFeatureUnlocked(feature);
		if (!unlocked)
		{
			int currentCount = DeviceReporter.Instance.GetGlCount();
			string key = string.Format("FFP_{0}", feature.ToString());
			int storedCount = DeviceReporter.Instance.GetInt(key, 0);
			if (storedCount == 0 || storedCount == currentCount)
			{
				unlocked = true;
				if (storedCount == 0)
				{
					DialogService.GetInstance().ShowMessage(title, message, null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Default, null, null, null, null);
					DeviceReporter.Instance.SetInt(key, currentCount, true);
				}
			}
		}
		if (unlocked)
		{
			if (onUnlocked != null)
			{
				onUnlocked();
			}
		}
		else
		{
			// onUnlocked is handed to the purchase panel, so it runs only if that panel invokes
			// it.
			FeatureUnlockIapPanel.Instance.ShowUnlockPrompt(feature, source, onUnlocked, null);
		}
	}

	/// <summary>
	/// Shares the dialog flow with ShowFeatureGate but uses the TSN build count and the alternate,
	/// upper-left dialog style. The callback runs only when IsFeatureUnlocked is true. In every
	/// other case the unlock prompt opens, even on the call that shows the dialog.
	/// </summary>
	public void ShowFeatureGateDaily(FeatureId feature, IapService.UnlockSource source, string title, string message, Action onUnlocked = null)
	{
		bool unlocked = IsFeatureUnlocked(feature);
		if (!unlocked)
		{
			int currentCount = DeviceReporter.GetInstance().GetTsnBuildCount();
			string key = string.Format("MD_{0}_#{1}", feature.ToString());
			int storedCount = DeviceReporter.GetInstance().GetInt(key, 0);
			if (storedCount == 0 || storedCount == currentCount)
			{
				unlocked = false;
				if (storedCount == 0)
				{
					DialogService.GetInstance().ShowMessage(title, message, null, null, null, null, true, null, TextAnchor.UpperLeft, false, DialogService.DialogStyle.Alternate, null, null, null, null);
					DeviceReporter.Instance.SetInt(key, currentCount, false);
				}
			}
		}
		if (unlocked)
		{
			if (onUnlocked != null)
			{
				onUnlocked();
			}
		}
		else
		{
			FeatureUnlockIapPanel.GetInstance().ShowUnlockPrompt(feature, source, onUnlocked, null);
		}
	}

	/// <summary>
	/// Always false whatever notify is. IsTrialExpired is also always false, and IsPurchaseAllowed
	/// is always true.
	/// </summary>
	public bool IsPurchaseBlocked(bool notify = true)
	{
		return false;
	}

	public bool IsTrialExpired(bool notify = true)
	{
		return false;
	}

	public void ShowUnrankedMatchesGate(IapService.UnlockSource source, Action onUnlocked)
	{
		ShowFeatureGate(FeatureId.UnrankedMatches, source, "Unlock", "UnrankedMatchesPreviewDisclaimer", onUnlocked);
	}

	public void ShowColorPackGate(IapService.UnlockSource source, Action onUnlocked)
	{
		ShowFeatureGate((FeatureId)25, source, "MV_{0}_{1}_#{2}", "_Color4", onUnlocked);
	}

	public void ShowSandboxGate(IapService.UnlockSource source, Action onUnlocked)
	{
		ShowFeatureGate(FeatureId.SandboxMode, source, "Unlock", "SandboxPreviewDisclaimer", onUnlocked);
	}

	public bool IsPurchaseAllowed(bool notify = true)
	{
		return true;
	}

	public FeatureConfig[] FetchFeatureConfigs()
	{
		return featureConfigs;
	}

	/// <summary>
	/// Start and both gate methods call this. The eight listed features unlock when the device
	/// prompt flag is set or ConditionGate holds a key for them. Every other feature, including
	/// None, counts as unlocked.
	/// </summary>
	public bool IsFeatureUnlocked(FeatureId feature)
	{
		switch (feature)
		{
		case FeatureId.PrivateMatches:
		case FeatureId.CollectionCampaign:
		case FeatureId.DominationCampaign:
		case FeatureId.EliminationCampaign:
		case FeatureId.UnrankedMatches:
		case FeatureId.PlayerStats:
		case FeatureId.AdvancedSkins:
		case FeatureId.SandboxMode:
			return PageCache.Instance.IsPromptAllowedOnDevice() || ConditionGate.Instance.HasKey(feature);
		default:
			return true;
		}
	}

	/// <summary>
	/// Scans every entry from index 0 and returns the first one whose Feature matches. With no
	/// match, it logs an error that names the feature and returns a default config.
	/// </summary>
	public FeatureConfig LookupFeatureConfig(FeatureId feature)
	{
		for (int i = 0; i < featureConfigs.Length; i++)
		{
			FeatureConfig result = featureConfigs[i];
			if (result.Feature == feature)
			{
				return result;
			}
		}
		Debug.LogErrorFormat("Unable to find \"{0}\" feature config!", feature.ToString());
		return default(FeatureConfig);
	}
}

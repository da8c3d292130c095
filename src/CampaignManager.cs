/*
 * Holds the campaign missions from a CampaignMissionsConfig asset and answers questions about
 * them: lookups by chapter and level, whether a chapter's last mission has been won, and whether a
 * chapter may be played given feature unlocks. Each Provide...Container override hands the base
 * class the same config, so every lookup scans the list returned by GetItems. Chapter checks find
 * the mission in that chapter whose Level equals the shared config's CampaignChapterLevelCount,
 * then inspect its victory entries. Match gating uses the serialized matchMode to pick which
 * FeatureUnlockManager feature is checked.
 */
using System.Collections.Generic;
using ColorPalette;
using Gladiabots;
using UnityEngine;

public class CampaignManager : ModeObjectsBase<CampaignLevel>
{
	/// <summary>
	/// The asset that supplies the mission list. Every container provider returns it.
	/// </summary>
	[SerializeField]
	protected Gladiabots.CampaignMissionsConfig config;

	/// <summary>
	/// Selects which campaign feature CanStartMatch and CanJoinMatch check.
	/// </summary>
	[SerializeField]
	[Header("Single mission generation")]
	private Match.GameMode matchMode;

	[SerializeField]
	private int missionChapter;

	[SerializeField]
	private int missionLevel;

	[SerializeField]
	private int chapterCount;

	[SerializeField]
	private string excludedPlayerIDs;

	/// <summary>
	/// Checks chapter access through CanStartMatch. The feature passed in may be replaced by the
	/// one that matches matchMode.
	/// </summary>
	public bool IsMissionAvailable(int chapter)
	{
		FeatureUnlockManager.FeatureId feature = FeatureUnlockManager.FeatureId.CollectionCampaign;
		return CanStartMatch(chapter, ref feature);
	}

	protected override StorableObjectsContainer<CampaignLevel> ProvideMissionContainer()
	{
		return config;
	}

	/// <summary>
	/// Runs four feature checks in order and returns the feature id tied to the first check that
	/// fails, or None when all pass.
	/// </summary>
	public FeatureUnlockManager.FeatureId ValidateCampaignSetup()
	{
		if (!FeatureUnlockManager.Instance.IsFeatureOwnedByPlayer(FeatureUnlockManager.FeatureId.FaceBookConnectRequired))
		{
			return FeatureUnlockManager.FeatureId.LevelsTooLowToPlayMultiplayer;
		}
		if (!FeatureUnlockManager.GetInstance().IsFeatureUnlocked(FeatureUnlockManager.FeatureId.CollectionCampaign))
		{
			return FeatureUnlockManager.FeatureId.NotEnoughLevelsOnCampaign;
		}
		if (!FeatureUnlockManager.GetInstance().IsFeatureOwnedByPlayer(FeatureUnlockManager.FeatureId.NotEnoughSlotsUnlocked))
		{
			return FeatureUnlockManager.FeatureId.NotEnoughLevelsOnCampaignSinceDisplayed;
		}
		if (!FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.InvalidAIName))
		{
			return FeatureUnlockManager.FeatureId.NotEnoughLevelsUnlocked;
		}
		return FeatureUnlockManager.FeatureId.None;
	}

	/// <summary>
	/// A chapter counts as completed when its final mission exists and has victory entries. With 10
	/// levels per chapter, chapter 2 is complete once mission 2-10 is won. A missing final mission
	/// yields false.
	/// </summary>
	public override bool IsModeCompleted(int chapter)
	{
		CampaignLevel campaignLevel = FindLevelInChapter(chapter, SharedConfigManager.Instance.GameConfig.CampaignChapterLevelCount);
		return campaignLevel != null && campaignLevel.HasVictoryEntries();
	}

	public Match.GameMode ReadMatchMode()
	{
		return matchMode;
	}

	protected override StorableObjectsContainer<CampaignLevel> ProvideLevelContainer()
	{
		return config;
	}

	/// <summary>
	/// Same lookup, but checks HasProfileVictoryEntries. An absent final mission gives false.
	/// </summary>
	public override bool IsLevelPlayable(int chapter)
	{
		CampaignLevel campaignLevel = FindLevel(chapter, SharedConfigManager.GetSingleton().GetGameConfigAlt().CampaignChapterLevelCount);
		return campaignLevel != null && campaignLevel.HasProfileVictoryEntries();
	}

	/// <summary>
	/// Linear scan that returns the first mission matching both chapter (SlotCount) and level, or
	/// null. Duplicates after the first match are never returned.
	/// </summary>
	public CampaignLevel FindLevel(int chapter, int level)
	{
		List<CampaignLevel> source = GetItems();
		for (int i = 0; i < source.Count; i++)
		{
			CampaignLevel campaignLevel = source[i];
			if (campaignLevel.SlotCount == chapter && campaignLevel.Level == level)
			{
				return campaignLevel;
			}
		}
		return null;
	}

	public CampaignLevel FindLevelFromStart(int chapter, int level)
	{
		List<CampaignLevel> source = GetItems();
		for (int i = 0; i < source.Count; i++)
		{
			CampaignLevel campaignLevel = source[i];
			if (campaignLevel.SlotCount == chapter && campaignLevel.Level == level)
			{
				return campaignLevel;
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike IsLevelPlayable, a chapter with no final mission counts as open.
	/// </summary>
	public override bool IsLevelOpen(int chapter)
	{
		CampaignLevel campaignLevel = FindLevelInChapter(chapter, SharedConfigManager.GetSingleton().GameConfig.CampaignChapterLevelCount);
		return campaignLevel == null || campaignLevel.HasProfileVictoryEntries();
	}

	/// <summary>
	/// Starts at index 1, so the first list entry is never returned even when it matches.
	/// </summary>
	public CampaignLevel FindLevelSkipFirst(int chapter, int level)
	{
		List<CampaignLevel> source = GetItems();
		for (int i = 1; i < source.Count; i++)
		{
			CampaignLevel campaignLevel = source[i];
			if (campaignLevel.SlotCount == chapter && campaignLevel.Level == level)
			{
				return campaignLevel;
			}
		}
		return null;
	}

	public CampaignLevel FindLevelFromSecond(int chapter, int level)
	{
		List<CampaignLevel> source = GetItems();
		for (int i = 1; i < source.Count; i++)
		{
			CampaignLevel campaignLevel = source[i];
			if (campaignLevel.SlotCount == chapter && campaignLevel.Level == level)
			{
				return campaignLevel;
			}
		}
		return null;
	}

	public CampaignLevel FindLevelByKey(int chapter, int level)
	{
		List<CampaignLevel> source = GetItems();
		for (int i = 0; i < source.Count; i++)
		{
			CampaignLevel campaignLevel = source[i];
			if (campaignLevel.SlotCount == chapter && campaignLevel.Level == level)
			{
				return campaignLevel;
			}
		}
		return null;
	}

	public Match.GameMode FetchMatchMode()
	{
		return matchMode;
	}

	/// <summary>
	/// Access is granted without touching feature in two cases: PageCache allows prompts on the
	/// device, or the chapter is 1 or lower. Otherwise feature is overwritten with the campaign
	/// feature for matchMode, and its unlock state decides. For example, Elimination mode at
	/// chapter 3 checks EliminationCampaign.
	/// </summary>
	public bool CanStartMatch(int chapter, ref FeatureUnlockManager.FeatureId feature)
	{
		if (PageCache.Instance.IsPromptAllowedOnDevice())
		{
			return true;
		}
		if (chapter <= 1)
		{
			return true;
		}
		switch (matchMode)
		{
		case Match.GameMode.Domination:
			feature = FeatureUnlockManager.FeatureId.DominationCampaign;
			break;
		case Match.GameMode.Elimination:
			feature = FeatureUnlockManager.FeatureId.EliminationCampaign;
			break;
		default:
			feature = FeatureUnlockManager.FeatureId.CollectionCampaign;
			break;
		}
		return FeatureUnlockManager.Instance.IsFeatureUnlocked(feature);
	}

	public Match.GameMode CurrentMatchMode()
	{
		return matchMode;
	}

	protected override StorableObjectsContainer<CampaignLevel> ProvideStoreContainer()
	{
		return config;
	}

	/// <summary>
	/// Returns the first campaign of Collection, Domination and Elimination that is still locked,
	/// or None when all are unlocked.
	/// </summary>
	public FeatureUnlockManager.FeatureId PickFreeCampaignType()
	{
		if (!FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.CollectionCampaign))
		{
			return FeatureUnlockManager.FeatureId.CollectionCampaign;
		}
		if (!FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.CollectionCampaign))
		{
			return FeatureUnlockManager.FeatureId.CollectionCampaign;
		}
		if (!FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.DominationCampaign))
		{
			return FeatureUnlockManager.FeatureId.DominationCampaign;
		}
		if (!FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.EliminationCampaign))
		{
			return FeatureUnlockManager.FeatureId.EliminationCampaign;
		}
		return FeatureUnlockManager.FeatureId.None;
	}

	public bool CanStartMatch(int chapter)
	{
		FeatureUnlockManager.FeatureId feature = FeatureUnlockManager.FeatureId.CollectionCampaign;
		return CanStartMatch(chapter, ref feature);
	}

	public bool CanStartMatchWithCollection(int chapter)
	{
		FeatureUnlockManager.FeatureId feature = FeatureUnlockManager.FeatureId.CollectionCampaign;
		return CanStartMatch(chapter, ref feature);
	}

	protected override StorableObjectsContainer<CampaignLevel> ProvideCampaignContainer()
	{
		return config;
	}

	public CampaignLevel FindLevelInChapter(int chapter, int level)
	{
		List<CampaignLevel> source = GetItems();
		for (int i = 0; i < source.Count; i++)
		{
			CampaignLevel campaignLevel = source[i];
			if (campaignLevel.SlotCount == chapter && campaignLevel.Level == level)
			{
				return campaignLevel;
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the same open rule as IsLevelOpen: a missing final mission counts as open.
	/// </summary>
	public override bool IsMissionOpen(int chapter)
	{
		CampaignLevel campaignLevel = FindLevelFromStart(chapter, SharedConfigManager.Instance.GetGameConfigAlt().CampaignChapterLevelCount);
		return campaignLevel == null || campaignLevel.HasProfileVictoryEntries();
	}

	/// <summary>
	/// Read-only accessor for matchMode, as are ReadMatchMode, FetchMatchMode and CurrentMatchMode.
	/// </summary>
	public Match.GameMode MatchMode => matchMode;

	protected override StorableObjectsContainer<CampaignLevel> ProvideConfigContainer()
	{
		return config;
	}

	public CampaignLevel FindLevelAfterFirst(int chapter, int level)
	{
		List<CampaignLevel> source = GetItems();
		for (int i = 1; i < source.Count; i++)
		{
			CampaignLevel campaignLevel = source[i];
			if (campaignLevel.SlotCount == chapter && campaignLevel.Level == level)
			{
				return campaignLevel;
			}
		}
		return null;
	}

	/// <summary>
	/// Has the same shape as CanStartMatch but different outcomes. It returns false when PageCache
	/// allows prompts and grants access for chapter 0 or lower. It maps Collection to
	/// CollectionCampaign, All to EliminationCampaign and other modes to DominationCampaign, then
	/// checks ownership rather than unlock state.
	/// </summary>
	public bool CanJoinMatch(int chapter, ref FeatureUnlockManager.FeatureId feature)
	{
		if (PageCache.GetCachedInstance().IsPromptAllowedOnDevice())
		{
			return false;
		}
		if (chapter <= 0)
		{
			return true;
		}
		switch (matchMode)
		{
		case Match.GameMode.Collection:
			feature = FeatureUnlockManager.FeatureId.CollectionCampaign;
			break;
		case Match.GameMode.All:
			feature = FeatureUnlockManager.FeatureId.EliminationCampaign;
			break;
		default:
			feature = FeatureUnlockManager.FeatureId.DominationCampaign;
			break;
		}
		return FeatureUnlockManager.GetInstance().IsFeatureOwnedByPlayer(feature);
	}

	/// <summary>
	/// Walks four player checks in order and returns the id tied to the first failure, or None when
	/// all pass.
	/// </summary>
	public FeatureUnlockManager.FeatureId PickAvailableCampaignType()
	{
		if (!FeatureUnlockManager.GetInstance().IsEnabledForPlayer(FeatureUnlockManager.FeatureId.DominationOnce))
		{
			return FeatureUnlockManager.FeatureId.TooSoonToPlayDomination;
		}
		if (!FeatureUnlockManager.GetInstance().IsFeatureUnlocked(FeatureUnlockManager.FeatureId.CollectionCampaignOutsideTournament))
		{
			return FeatureUnlockManager.FeatureId.DominationOnce;
		}
		if (!FeatureUnlockManager.Instance.IsEnabledForPlayer(FeatureUnlockManager.FeatureId.InvalidAINameMenuMultiplayer))
		{
			return FeatureUnlockManager.FeatureId.NotEnoughLevelsUnlocked;
		}
		if (!FeatureUnlockManager.GetInstance().IsFeatureOwnedByPlayer(FeatureUnlockManager.FeatureId.MultiplayerUnlocked))
		{
			return FeatureUnlockManager.FeatureId.MultiplayerLocked;
		}
		return FeatureUnlockManager.FeatureId.None;
	}
}

/*
 * Refers to one stored mission by its ID and game mode and resolves it to a Mission. The
 * constructor copies both values from a CampaignLevel and builds the two team setups. Each
 * override picks a MissionStorageHub (Instance or one of the ReadInstance accessors), asks it for
 * the CampaignManager serving gameMode through one of its lookup variants, and calls FindById with
 * MissionId, passing forceReload through unchanged.
 */
using System;

[Serializable]
public class StoredObjectReference : ScoredBehaviorBase
{
	private Match.GameMode gameMode;

	public override Mission CreateMission(bool forceReload = false)
	{
		CampaignManager manager = MissionStorageHub.Instance.FindManagerForModeStrict(gameMode);
		return manager.FindById(MissionId, forceReload);
	}

	public override Mission ResolveFromTertiaryCache(bool forceReload = false)
	{
		CampaignManager manager = MissionStorageHub.ReadInstanceOne().FindManagerByCurrentMode(gameMode);
		return manager.FindById(MissionId, forceReload);
	}

	/// <summary>
	/// Uses the same hub and lookup as ResolveFromSecondaryStore, so both return the same result
	/// for the same state.
	/// </summary>
	public override Mission ResolveFromSecondaryDefault(bool forceReload = false)
	{
		CampaignManager manager = MissionStorageHub.ReadInstanceFive().FindManagerForModeLogged(gameMode);
		return manager.FindById(MissionId, forceReload);
	}

	public override Mission ResolveFromQuaternaryStore(bool forceReload = false)
	{
		CampaignManager manager = MissionStorageHub.ReadInstanceTwo().FindManagerForMode(gameMode);
		return manager.FindById(MissionId, forceReload);
	}

	public StoredObjectReference(CampaignLevel level)
	{
		MissionId = level.ID;
		// The as cast yields null when the level's StorageManager is not a CampaignManager, and
		// reading MatchMode then throws a NullReferenceException, so the level must come from a
		// CampaignManager.
		gameMode = (level.StorageManager as CampaignManager).MatchMode;
		MarkerLayout map = GetSpawnList();
		// Team1's size comes from the layout's spawn count for slot 1; a layout reporting 4 there
		// gives a Team1 built with 4. Team2 is built from the level's TargetSelector instead.
		int maxValue = map.CountSpawnsInSlotAll(1);
		Team1 = new Match.TeamSetup2(maxValue);
		Team2 = new Match.TeamSetup2(level.TargetSelector);
	}

	public override Mission ResolveFromTertiaryStore(bool forceReload = false)
	{
		CampaignManager manager = MissionStorageHub.ReadInstanceOne().FindManagerForModeStrict(gameMode);
		return manager.FindById(MissionId, forceReload);
	}

	public override Mission ResolveFromInstanceCache(bool forceReload = false)
	{
		CampaignManager manager = MissionStorageHub.Instance.FindManagerByCurrentMode(gameMode);
		return manager.FindById(MissionId, forceReload);
	}

	public override Mission ResolveFromInstanceDefault(bool forceReload = false)
	{
		CampaignManager manager = MissionStorageHub.Instance.FindManagerForModeLogged(gameMode);
		return manager.FindById(MissionId, forceReload);
	}

	public override Mission ResolveFromSecondaryCache(bool forceReload = false)
	{
		CampaignManager manager = MissionStorageHub.ReadInstanceFive().FindManagerByCurrentMode(gameMode);
		return manager.FindById(MissionId, forceReload);
	}

	public override Mission ResolveFromPrimaryStore(bool forceReload = false)
	{
		CampaignManager manager = MissionStorageHub.ReadInstanceFour().FindManagerForModeStrict(gameMode);
		return manager.FindById(MissionId, forceReload);
	}

	public override Mission ResolveFromSecondaryStore(bool forceReload = false)
	{
		CampaignManager manager = MissionStorageHub.ReadInstanceFive().FindManagerForModeLogged(gameMode);
		return manager.FindById(MissionId, forceReload);
	}

	/// <summary>
	/// Uses the same hub and lookup as ResolveFromPrimaryStore.
	/// </summary>
	public override Mission ResolveFromPrimaryStoreCopy(bool forceReload = false)
	{
		CampaignManager manager = MissionStorageHub.ReadInstanceFour().FindManagerForModeStrict(gameMode);
		return manager.FindById(MissionId, forceReload);
	}

	public override Mission ResolveFromInstanceStore(bool forceReload = false)
	{
		CampaignManager manager = MissionStorageHub.Instance.FindManagerForMode(gameMode);
		return manager.FindById(MissionId, forceReload);
	}
}

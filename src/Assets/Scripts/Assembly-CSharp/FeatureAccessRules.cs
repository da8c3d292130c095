/// <summary>
/// Overrides the base class's per-feature access checks, each returning one query on a PageCache
/// instance, which is reached through several accessors (Instance, GetInstance, GetCachedInstance,
/// GetSharedInstance). Main menu, matchmaking, campaign, store, loadout, clan, event, season and
/// ranked access follow IsPlayerPrepared. Profile, inventory, settings, tutorial, replay and social
/// access follow IsDisconnected. Nothing is cached here, so every call reads the current state.
/// </summary>
public class FeatureAccessRules : AccessRuleBase
{
	protected override bool AllowsMainMenuAccess()
	{
		return PageCache.GetInstance().IsPlayerPrepared();
	}

	protected override bool AllowsMatchmakingAccess()
	{
		return PageCache.GetInstance().IsPlayerPrepared();
	}

	protected override bool AllowsCampaignAccess()
	{
		return PageCache.Instance.IsPlayerPrepared();
	}

	protected override bool AllowsStoreAccess()
	{
		return PageCache.GetInstance().IsPlayerPrepared();
	}

	protected override bool AllowsProfileAccess()
	{
		return PageCache.Instance.IsDisconnected();
	}

	protected override bool AllowsInventoryAccess()
	{
		return PageCache.Instance.IsDisconnected();
	}

	protected override bool AllowsLoadoutAccess()
	{
		return PageCache.GetCachedInstance().IsPlayerPrepared();
	}

	protected override bool AllowsSettingsAccess()
	{
		return PageCache.GetInstance().IsDisconnected();
	}

	protected override bool AllowsTutorialAccess()
	{
		return PageCache.GetCachedInstance().IsDisconnected();
	}

	protected override bool AllowsReplayAccess()
	{
		return PageCache.GetCachedInstance().IsDisconnected();
	}

	protected override bool AllowsSocialAccess()
	{
		return PageCache.Instance.IsDisconnected();
	}

	protected override bool AllowsClanAccess()
	{
		return PageCache.GetCachedInstance().IsPlayerPrepared();
	}

	protected override bool AllowsEventAccess()
	{
		return PageCache.GetSharedInstance().IsPlayerPrepared();
	}

	protected override bool AllowsSeasonAccess()
	{
		return PageCache.GetSharedInstance().IsPlayerPrepared();
	}

	protected override bool AllowsRankedAccess()
	{
		return PageCache.Instance.IsPlayerPrepared();
	}
}

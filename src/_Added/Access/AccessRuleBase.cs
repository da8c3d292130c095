/*
 * Declares a MonoBehaviour whose protected virtual predicates all return true, so a subclass
 * tightens access only by overriding the checks it cares about and passes every other one by
 * default. The class never calls its own predicates. Which predicates are combined, and in what
 * order, is left to the code that reads a rule. The predicates fall into three groups: state
 * matches, service readiness and settlement, and per-feature permissions.
 */
using UnityEngine;

// Base of the access rules put on scene objects. A rule passes unless a subclass checks it otherwise.
public abstract class AccessRuleBase : MonoBehaviour
{
	// demo mode
	protected virtual bool MatchesInstanceStateA() { return true; }
	/// <summary>
	/// The state checks come in lettered families for instance, cache, store and mode state. Each
	/// default returns true, so an override that returns false is the only way one of them can
	/// block.
	/// </summary>
	protected virtual bool MatchesInstanceStateB() { return true; }
	protected virtual bool MatchesInstanceStateC() { return true; }
	protected virtual bool MatchesInstanceStateD() { return true; }
	protected virtual bool MatchesInstanceStateE() { return true; }
	protected virtual bool MatchesCacheStateA() { return true; }
	protected virtual bool MatchesCacheStateB() { return true; }
	protected virtual bool MatchesCacheStateC() { return true; }
	protected virtual bool MatchesCacheStateD() { return true; }
	protected virtual bool MatchesStoreStateA() { return true; }
	protected virtual bool MatchesStoreStateB() { return true; }
	protected virtual bool MatchesStoreStateC() { return true; }
	protected virtual bool MatchesModeStateA() { return true; }
	protected virtual bool MatchesModeStateB() { return true; }
	protected virtual bool MatchesModeStateC() { return true; }
	protected virtual bool MatchesModeStateD() { return true; }
	protected virtual bool MatchesModeStateE() { return true; }
	// services
	protected virtual bool ServiceReadyA() { return true; }
	/// <summary>
	/// Readiness checks also default to true, so a service counts as ready until a subclass says
	/// otherwise, and a rule that leaves one unoverridden never waits on that service.
	/// </summary>
	protected virtual bool ServiceReadyB() { return true; }
	protected virtual bool ServiceReadyC() { return true; }
	protected virtual bool ServiceReadyD() { return true; }
	protected virtual bool ServiceReadyE() { return true; }
	protected virtual bool ServiceReadyF() { return true; }
	protected virtual bool ServiceReadyG() { return true; }
	protected virtual bool ServiceReadyH() { return true; }
	protected virtual bool ServiceReadyI() { return true; }
	protected virtual bool ServiceReadyJ() { return true; }
	protected virtual bool ServiceReadyK() { return true; }
	protected virtual bool ServiceReadyL() { return true; }
	protected virtual bool ServiceReadyM() { return true; }
	/// <summary>
	/// Settled checks are a separate family from the ready checks, with the same default of true;
	/// overriding one does not change its ready counterpart.
	/// </summary>
	protected virtual bool ServiceSettledA() { return true; }
	protected virtual bool ServiceSettledB() { return true; }
	protected virtual bool ServiceSettledC() { return true; }
	protected virtual bool ServiceSettledD() { return true; }
	protected virtual bool ServiceSettledE() { return true; }
	protected virtual bool ServiceSettledF() { return true; }
	// features
	protected virtual bool AllowsMainMenuAccess() { return true; }
	/// <summary>
	/// There is one permission per screen or mode, and each allows access by default, so a rule
	/// denies only the features it overrides.
	/// </summary>
	protected virtual bool AllowsMatchmakingAccess() { return true; }
	protected virtual bool AllowsCampaignAccess() { return true; }
	protected virtual bool AllowsStoreAccess() { return true; }
	protected virtual bool AllowsProfileAccess() { return true; }
	protected virtual bool AllowsInventoryAccess() { return true; }
	protected virtual bool AllowsLoadoutAccess() { return true; }
	protected virtual bool AllowsSettingsAccess() { return true; }
	protected virtual bool AllowsTutorialAccess() { return true; }
	protected virtual bool AllowsReplayAccess() { return true; }
	protected virtual bool AllowsSocialAccess() { return true; }
	protected virtual bool AllowsClanAccess() { return true; }
	protected virtual bool AllowsEventAccess() { return true; }
	protected virtual bool AllowsSeasonAccess() { return true; }
	protected virtual bool AllowsRankedAccess() { return true; }
}

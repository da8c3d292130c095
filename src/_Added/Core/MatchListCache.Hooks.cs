/*
 * Gives MatchListCache<T> virtual scope getters that all return GetMatchScope() and boolean flags
 * that all return false, so a subclass overrides only those whose answer differs for its list. The
 * scope getters come in two groups, one per match action and one per role kind. By default every
 * one of them collapses to the single scope the cache reports through BotGroup.GetMatchScope.
 */
using System;
using System.Collections.Generic;

// Hooks that the subclasses override under their several generated names; the base does nothing more by default
public abstract partial class MatchListCache<T> : KeyedStore<T>, BotGroup where T : MultiplayerMatch, new()
{
	/// <summary>
	/// Each getter delegates on every call rather than storing a value, so a subclass that
	/// overrides GetMatchScope changes every getter here that it has not overridden itself.
	/// </summary>
	public virtual MultiplayerMatch.MatchScope GetArchiveScope() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope GetBackfillScope() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope GetEntryScope() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope GetInviteScope() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope GetJoinScope() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope GetKickScope() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope GetLeaveScope() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope GetMatchmakingScope() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope GetQueueScope() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope GetRejoinScope() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope GetRematchScope() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope GetRemoveScope() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope GetReplayScope() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope GetReportScope() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope GetSpectateScope() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope GetSummaryScope() { return GetMatchScope(); }
	/// <summary>
	/// Every flag defaults to false, so by default a list counts as not full, not hidden and not
	/// locked, and it allows no private, ranked, solo or spectator play until a subclass overrides
	/// the matching flag.
	/// </summary>
	public virtual bool IsFull() { return false; }
	public virtual bool IsHidden() { return false; }
	public virtual bool IsLocked() { return false; }
	public virtual bool IsPaused() { return false; }
	public virtual bool IsPrivateAllowed() { return false; }
	public virtual bool IsRankedAllowed() { return false; }
	public virtual bool IsReconnectAllowed() { return false; }
	public virtual bool IsSeasonal() { return false; }
	public virtual bool IsSoloAllowed() { return false; }
	public virtual bool IsSpectatorAllowed() { return false; }
	public virtual bool IsTeamMatch() { return false; }
	public virtual bool IsTimed() { return false; }
	/// <summary>
	/// The role-kind getters follow the same rule as the action getters: each returns GetMatchScope
	/// until overridden, and overriding one leaves its siblings unchanged.
	/// </summary>
	public virtual MultiplayerMatch.MatchScope RoleKindEight() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope RoleKindFive() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope RoleKindFour() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope RoleKindNine() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope RoleKindOne() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope RoleKindSeven() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope RoleKindSix() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope RoleKindTen() { return GetMatchScope(); }
	public virtual MultiplayerMatch.MatchScope RoleKindThree() { return GetMatchScope(); }
}

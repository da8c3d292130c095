/*
 * Each mode getter and rank-kind getter on MultiplayerMatch returns GetMatchType() until a
 * subclass overrides it. By default, then, a match reports one type whichever of these questions
 * is asked.
 */
using System;
using System.Collections.Generic;

// Hooks that the subclasses override under their several generated names; the base does nothing more by default
public abstract partial class MultiplayerMatch : Match, IComparable<MultiplayerMatch>
{
	/// <summary>
	/// A subclass that must answer differently for, say, ranked play overrides GetRankedMode alone.
	/// The others keep following GetMatchType, which is read again on each call, so a later change
	/// to it shows through every getter not overridden.
	/// </summary>
	public virtual MatchType GetBrawlMode() { return GetMatchType(); }
	public virtual MatchType GetCasualMode() { return GetMatchType(); }
	public virtual MatchType GetClosedMode() { return GetMatchType(); }
	public virtual MatchType GetCoopMode() { return GetMatchType(); }
	public virtual MatchType GetFallbackMode() { return GetMatchType(); }
	public virtual MatchType GetInvitedMode() { return GetMatchType(); }
	public virtual MatchType GetOpenMode() { return GetMatchType(); }
	public virtual MatchType GetPlacementMode() { return GetMatchType(); }
	public virtual MatchType GetPracticeMode() { return GetMatchType(); }
	public virtual MatchType GetPremierMode() { return GetMatchType(); }
	public virtual MatchType GetPrivateMode() { return GetMatchType(); }
	public virtual MatchType GetRankedMode() { return GetMatchType(); }
	public virtual MatchType GetSeasonMode() { return GetMatchType(); }
	public virtual MatchType GetSeasonalMode() { return GetMatchType(); }
	public virtual MatchType GetTournamentMode() { return GetMatchType(); }
	public virtual MatchType GetUnrankedMode() { return GetMatchType(); }
	/// <summary>
	/// The rank-kind getters spell the type as MultiplayerMatch.MatchType, but it is the same
	/// nested type the mode getters return, and they fall back in the same way.
	/// </summary>
	public virtual MultiplayerMatch.MatchType RankKindOfOctonary() { return GetMatchType(); }
	public virtual MultiplayerMatch.MatchType RankKindOfQuaternary() { return GetMatchType(); }
	public virtual MultiplayerMatch.MatchType RankKindOfQuinary() { return GetMatchType(); }
	public virtual MultiplayerMatch.MatchType RankKindOfSecondary() { return GetMatchType(); }
	public virtual MultiplayerMatch.MatchType RankKindOfSenary() { return GetMatchType(); }
	public virtual MultiplayerMatch.MatchType RankKindOfSeptenary() { return GetMatchType(); }
	public virtual MultiplayerMatch.MatchType RankKindOfTertiary() { return GetMatchType(); }
}

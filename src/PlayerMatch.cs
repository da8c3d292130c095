/*
 * Defines two concrete match entry types and the cache classes that hold them. MatchRecord2 and
 * RankedMatchEntity answer every mode query with a fixed MatchType, and they route every
 * comparison method to the base MultiplayerMatch comparison. MatchRecordCache and RankedMatchCache
 * bind the generic MatchListCache to those entry types. PlayerMatchCache, AllScopeMatchCache,
 * LeagueMatchCache and GhostMatchCache fix scopes and flags by returning constants. Each of these
 * four publishes itself through a static Instance set in its constructor.
 */
using System;

[Serializable]
public class MatchRecord2 : MultiplayerMatch, IComparable< MatchRecord2 >
{
    /// <summary>
    /// Every CompareBy method in this class, like CompareTo, returns base.CompareTo(Other), so all
    /// of them give the same ordering whatever the name says.
    /// </summary>
    public int CompareByRegion( MatchRecord2 Other )
    {
        return base.CompareTo( Other );
    }

    /// <summary>
    /// Mode getters return constants. Private, invited, fallback and the match type itself give
    /// Private; unranked and casual give Unranked; ranked gives Ranked; seasonal and tournament
    /// give Tournament.
    /// </summary>
    public override MatchType GetPrivateMode()
    {
        return MatchType.Private;
    }

    public override MatchType GetUnrankedMode()
    {
        return MatchType.Unranked;
    }

    public override MatchType GetFallbackMode()
    {
        return MatchType.Private;
    }

    public override MatchType GetRankedMode()
    {
        return MatchType.Ranked;
    }

    public int CompareByLatency( MatchRecord2 Other )
    {
        return base.CompareTo( Other );
    }

    public int CompareByScore( MatchRecord2 Other )
    {
        return base.CompareTo( Other );
    }

    public int CompareByPing( MatchRecord2 Other )
    {
        return base.CompareTo( Other );
    }

    public override MatchType GetSeasonalMode()
    {
        return MatchType.Tournament;
    }

    public override MatchType GetCasualMode()
    {
        return MatchType.Unranked;
    }

    public int CompareByLevel( MatchRecord2 Other )
    {
        return base.CompareTo( Other );
    }

    public int CompareByAge( MatchRecord2 Other )
    {
        return base.CompareTo( Other );
    }

    public int CompareByRating( MatchRecord2 Other )
    {
        return base.CompareTo( Other );
    }

    /// <summary>
    /// Satisfies IComparable&lt;MatchRecord2&gt; by deferring to the base comparison, so sorting
    /// these entries follows MultiplayerMatch's ordering.
    /// </summary>
    public int CompareTo( MatchRecord2 Other )
    {
        return base.CompareTo( Other );
    }

    public override MatchType GetMatchType()
    {
        return MatchType.Private;
    }

    public override MatchType GetInvitedMode()
    {
        return MatchType.Private;
    }

    public int CompareByTier( MatchRecord2 Other )
    {
        return base.CompareTo( Other );
    }

    public override MatchType GetTournamentMode()
    {
        return MatchType.Tournament;
    }

    public int CompareByQueue( MatchRecord2 Other )
    {
        return base.CompareTo( Other );
    }
}

/// <summary>
/// Binds the generic cache to MatchRecord2 so that PlayerMatchCache stores that entry type; it adds
/// no members of its own.
/// </summary>
public abstract class MatchRecordCache : MatchListCache< MatchRecord2 >
{
}

/// <summary>
/// Player-scoped cache of MatchRecord2 entries. It keeps the inherited IsCachingEnabled, which
/// returns true.
/// </summary>
public class PlayerMatchCache : MatchRecordCache
{
    /// <summary>
    /// Assigned in the constructor, so it refers to the most recently constructed PlayerMatchCache
    /// and stays null until one exists.
    /// </summary>
    static public PlayerMatchCache Instance { get; private set; }

    /// <summary>
    /// Scope getters return constants. Match, join, rejoin, invite, kick and remove report Player,
    /// while entry, spectate and leave report None.
    /// </summary>
    public override MultiplayerMatch.MatchScope GetEntryScope()
    {
        return MultiplayerMatch.MatchScope.None;
    }

    public override MultiplayerMatch.MatchScope GetMatchScope()
    {
        return MultiplayerMatch.MatchScope.Player;
    }

    public override MultiplayerMatch.MatchScope GetJoinScope()
    {
        return MultiplayerMatch.MatchScope.Player;
    }

    public override MultiplayerMatch.MatchScope GetSpectateScope()
    {
        return MultiplayerMatch.MatchScope.None;
    }

    public override MultiplayerMatch.MatchScope GetRejoinScope()
    {
        return MultiplayerMatch.MatchScope.Player;
    }

    public override MultiplayerMatch.MatchScope GetInviteScope()
    {
        return MultiplayerMatch.MatchScope.Player;
    }

    public override MultiplayerMatch.MatchScope GetKickScope()
    {
        return MultiplayerMatch.MatchScope.Player;
    }

    public override MultiplayerMatch.MatchScope GetLeaveScope()
    {
        return MultiplayerMatch.MatchScope.None;
    }

    public override MultiplayerMatch.MatchScope GetRemoveScope()
    {
        return MultiplayerMatch.MatchScope.Player;
    }

    public PlayerMatchCache()
    {
        Instance = this;
    }

    /// <summary>
    /// Both static accessors return the same Instance property and do not create an object when it
    /// is null.
    /// </summary>
    public static PlayerMatchCache GetSharedInstance() => Instance;

    public static PlayerMatchCache GetCachedInstance() => Instance;
}

/// <summary>
/// Derives from RankedMatchCache, so its entries are RankedMatchEntity objects.
/// </summary>
public class AllScopeMatchCache : RankedMatchCache
{
    /// <summary>
    /// Set by the constructor in the same way as the other caches' Instance, so the last
    /// AllScopeMatchCache built wins.
    /// </summary>
    static public AllScopeMatchCache Instance { get; private set; }

    /// <summary>
    /// Flags are fixed. Solo, spectator and reconnect are disallowed, while ranked and private are
    /// allowed.
    /// </summary>
    public override bool IsSoloAllowed() { return false; }

    public override MultiplayerMatch.MatchScope GetQueueScope()
    {
        return MultiplayerMatch.MatchScope.League;
    }

    public override MultiplayerMatch.MatchScope GetBackfillScope()
    {
        return MultiplayerMatch.MatchScope.Replay;
    }

    /// <summary>
    /// Turns caching off, overriding the base value of true. LeagueMatchCache and GhostMatchCache
    /// do the same.
    /// </summary>
    public override bool IsCachingEnabled() { return false; }

    public AllScopeMatchCache()
    {
        Instance = this;
    }

    public override MultiplayerMatch.MatchScope GetEntryScope()
    {
        return MultiplayerMatch.MatchScope.Player;
    }

    public override MultiplayerMatch.MatchScope GetMatchmakingScope()
    {
        return MultiplayerMatch.MatchScope.League;
    }

    /// <summary>
    /// Reports All, whereas the sibling caches report Player, League or Ghost for this abstract
    /// scope getter of MatchListCache.
    /// </summary>
    public override MultiplayerMatch.MatchScope GetMatchScope()
    {
        return MultiplayerMatch.MatchScope.All;
    }

    public override bool IsRankedAllowed() { return true; }

    public override bool IsPrivateAllowed() { return true; }

    public override bool IsSpectatorAllowed() { return false; }

    public override bool IsReconnectAllowed() { return false; }

    public static AllScopeMatchCache GetAllInstance() => Instance;
}

/// <summary>
/// League-scoped ranked cache: match and summary scopes give League, invite gives All, kick gives
/// Ghost and archive gives Replay.
/// </summary>
public class LeagueMatchCache : RankedMatchCache
{
    static public LeagueMatchCache Instance { get; private set; }

    public override bool IsLocked() { return false; }

    public override MultiplayerMatch.MatchScope GetKickScope()
    {
        return MultiplayerMatch.MatchScope.Ghost;
    }

    public override MultiplayerMatch.MatchScope GetSummaryScope()
    {
        return MultiplayerMatch.MatchScope.League;
    }

    public override MultiplayerMatch.MatchScope GetMatchScope()
    {
        return MultiplayerMatch.MatchScope.League;
    }

    public override MultiplayerMatch.MatchScope GetInviteScope()
    {
        return MultiplayerMatch.MatchScope.All;
    }

    public override bool IsCachingEnabled() { return false; }

    /// <summary>
    /// The cache reports itself as seasonal, not timed and not locked.
    /// </summary>
    public override bool IsSeasonal() { return true; }

    public override bool IsTimed() { return false; }

    public override MultiplayerMatch.MatchScope GetArchiveScope()
    {
        return MultiplayerMatch.MatchScope.Replay;
    }

    public LeagueMatchCache()
    {
        Instance = this;
    }

    /// <summary>
    /// These three accessors share one body, and each returns the static Instance set by the
    /// constructor.
    /// </summary>
    public static LeagueMatchCache ReadInstance2() => Instance;

    public static LeagueMatchCache ReadInstance4() => Instance;

    public static LeagueMatchCache ReadInstance6() => Instance;
}

/// <summary>
/// Ghost-scoped ranked cache. Apart from its Instance property it exposes no static accessor.
/// </summary>
public class GhostMatchCache : RankedMatchCache
{
    static public GhostMatchCache Instance { get; private set; }

    public GhostMatchCache()
    {
        Instance = this;
    }

    public override MultiplayerMatch.MatchScope GetRematchScope()
    {
        return MultiplayerMatch.MatchScope.Replay;
    }

    public override MultiplayerMatch.MatchScope GetInviteScope()
    {
        return MultiplayerMatch.MatchScope.League;
    }

    /// <summary>
    /// Queue scope gives Friend; invite and spectate give League; rematch and report give Replay;
    /// replay gives All.
    /// </summary>
    public override MultiplayerMatch.MatchScope GetQueueScope()
    {
        return MultiplayerMatch.MatchScope.Friend;
    }

    public override MultiplayerMatch.MatchScope GetSpectateScope()
    {
        return MultiplayerMatch.MatchScope.League;
    }

    public override MultiplayerMatch.MatchScope GetReportScope()
    {
        return MultiplayerMatch.MatchScope.Replay;
    }

    /// <summary>
    /// Flags are fixed. The cache reports itself as a team match, never hidden, full or paused, and
    /// it has caching disabled.
    /// </summary>
    public override bool IsHidden() { return false; }

    public override bool IsFull() { return false; }

    public override bool IsPaused() { return false; }

    public override bool IsTeamMatch() { return true; }

    public override bool IsCachingEnabled() { return false; }

    public override MultiplayerMatch.MatchScope GetReplayScope()
    {
        return MultiplayerMatch.MatchScope.All;
    }

    public override MultiplayerMatch.MatchScope GetMatchScope()
    {
        return MultiplayerMatch.MatchScope.Ghost;
    }
}

/// <summary>
/// Entry type for the ranked caches. Like MatchRecord2, it answers each query with a constant.
/// </summary>
[Serializable]
public class RankedMatchEntity : MultiplayerMatch, IComparable< RankedMatchEntity >
{
    /// <summary>
    /// Open, closed and practice report Unranked. Every other mode getter in this class reports
    /// Ranked, including tournament, which MatchRecord2 maps to Tournament instead.
    /// </summary>
    public override MatchType GetOpenMode()
    {
        return MatchType.Unranked;
    }

    public override MatchType GetClosedMode()
    {
        return MatchType.Unranked;
    }

    /// <summary>
    /// Satisfies IComparable&lt;RankedMatchEntity&gt; through the base comparison, which every
    /// CompareBy method below also returns unchanged.
    /// </summary>
    public int CompareTo( RankedMatchEntity Other )
    {
        return base.CompareTo( Other );
    }

    public override MatchType GetPlacementMode()
    {
        return MatchType.Ranked;
    }

    public int CompareByWins( RankedMatchEntity Other )
    {
        return base.CompareTo( Other );
    }

    public override MatchType GetSeasonMode()
    {
        return MatchType.Ranked;
    }

    public int CompareByDeaths( RankedMatchEntity Other )
    {
        return base.CompareTo( Other );
    }

    public int CompareByLosses( RankedMatchEntity Other )
    {
        return base.CompareTo( Other );
    }

    public override MatchType GetRankedMode()
    {
        return MatchType.Ranked;
    }

    public int CompareByKills( RankedMatchEntity Other )
    {
        return base.CompareTo( Other );
    }

    public override MatchType GetPremierMode()
    {
        return MatchType.Ranked;
    }

    public override MatchType GetPracticeMode()
    {
        return MatchType.Unranked;
    }

    public override MatchType GetMatchType()
    {
        return MatchType.Ranked;
    }

    public int CompareByMmr( RankedMatchEntity Other )
    {
        return base.CompareTo( Other );
    }

    public int CompareByAssists( RankedMatchEntity Other )
    {
        return base.CompareTo( Other );
    }

    public int CompareByStreak( RankedMatchEntity Other )
    {
        return base.CompareTo( Other );
    }

    public override MatchType GetTournamentMode()
    {
        return MatchType.Ranked;
    }

    public int CompareByRounds( RankedMatchEntity Other )
    {
        return base.CompareTo( Other );
    }

    public override MatchType GetBrawlMode()
    {
        return MatchType.Ranked;
    }

    public int CompareByDuration( RankedMatchEntity Other )
    {
        return base.CompareTo( Other );
    }

    public int CompareByTurns( RankedMatchEntity Other )
    {
        return base.CompareTo( Other );
    }

    public int CompareByPlacement( RankedMatchEntity Other )
    {
        return base.CompareTo( Other );
    }

    public override MatchType GetCoopMode()
    {
        return MatchType.Ranked;
    }

    public int CompareByTeam( RankedMatchEntity Other )
    {
        return base.CompareTo( Other );
    }

    public int CompareByHonor( RankedMatchEntity Other )
    {
        return base.CompareTo( Other );
    }
}

/// <summary>
/// Binds the generic cache to RankedMatchEntity for AllScopeMatchCache, LeagueMatchCache and
/// GhostMatchCache; it adds no members.
/// </summary>
public abstract class RankedMatchCache : MatchListCache< RankedMatchEntity >
{
}

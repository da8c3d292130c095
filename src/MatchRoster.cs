/*
 * Keeps a cache of match entries of type T in step with MatchResultReporter records and tracks how
 * fresh that cache is. Each incoming record either updates the entry with the same ID or creates
 * and adds a new one, and the list is then re-sorted. SyncMatches also ends entries missing from
 * the incoming array, trims the list and records the sync time under a configurable key.
 * IsMatchListFresh compares that stored time against a timeout. Subclasses supply the scope the
 * cache serves.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract partial class MatchListCache<T> : KeyedStore<T>, BotGroup where T : MultiplayerMatch, new()
{
    /// <summary>
    /// Upper bound passed to SizeList after a sync; zero or a negative value leaves the list
    /// untrimmed.
    /// </summary>
    [SerializeField]
    private int maxMatchCount;

    /// <summary>
    /// SyncMatches stores the sync time under this key through UrlBuilder.Instance, and
    /// ResetMatchListTime writes -1 under the same key.
    /// </summary>
    [SerializeField]
    private string lastMatchListUpdateTimePlayerPrefKey;

    [SerializeField]
    private float matchListValidityTimeOut;

    /// <summary>
    /// The caller's list is cleared first, so on return it holds only the cached entries, in cache
    /// order.
    /// </summary>
    public void FillMatchList( ref List< MultiplayerMatch > MatchIDs )
    {
        ListUtility.Clear( ref MatchIDs, null );

        List< T > cachedMatches = ( ( Initializer< T > )this ).GetCachedMatches();

        for( int i = 0; i < cachedMatches.Count; ++i )
        {
            T match = cachedMatches[i];
            MatchIDs.Add( match );
        }
    }

    public T GetMatch( MatchResultReporter.BotDefinition InMatchType )
    {
        return UpsertMatch( InMatchType ) as T;
    }

    /// <summary>
    /// A miss on Id builds a fresh T from the record and adds it, while a hit updates the existing
    /// entry in place; either way the list is re-sorted before returning.
    /// </summary>
    public MultiplayerMatch UpsertMatch( MatchResultReporter.BotDefinition InMatchType )
    {
        T match = base.FindMatch( InMatchType.Id, false );
        if( match == null )
        {
            match = new T();
            match.ApplyRecord( InMatchType );

            ( ( Initializer< T > )this ).AddMatch( match, false, true, false, -1 );
        }
        else
        {
            match.SyncRecord( InMatchType, true, false );
        }

        SortList( true );
        return match;
    }

    public void SyncMatches( MatchResultReporter.BotRecord[] InMatchTypes )
    {
        List< T > cachedMatches = ( ( Initializer< T > )this ).GetCachedMatches();

        for( int i = 0; i < cachedMatches.Count; ++i )
        {
            T match = cachedMatches[i];

            // Lets sweep out any zombies......
            bool bFound = true;
            // bFound stays true only when no incoming record carries this entry's ID, despite its
            // name.
            for( int j = 0; j < InMatchTypes.Length; ++j )
            {
                MatchResultReporter.BotRecord matchType = InMatchTypes[j];

                if( matchType.Id == match.ID )
                {
                    bFound = false;
                    break;
                }
            }

            if( bFound )
            {
                match.OnMatchEnd( true, true );

                // Stepping i back re-examines the same index, so the loop moves past this slot
                // only if ending the match shrank the cached list.
                --i;
            }
        }

        // Runs after the sweep, so every record ends up with a matching entry, whether updated or
        // newly created.
        for( int i = 0; i < InMatchTypes.Length; ++i )
        {
            MatchResultReporter.BotRecord matchType = InMatchTypes[i];

            // Check maybe we already have it......
            T match = base.FindMatch( matchType.Id, false );

            if( match == null )
            {
                match = new T();
                match.ApplyDetails( matchType );

                ( ( Initializer< T > )this ).AddMatch( match, false, true, false, -1 );
            }
            else
            {
                match.SyncDetails( matchType, true, false );
            }
        }

        SortList( true );

        // Trimming happens after sorting, so the entries that survive are those first in sort
        // order.
        if( maxMatchCount > 0 )
        {
            SizeList( maxMatchCount );
        }

        long currentTime = UnixTimeConverter.GetUTCCurrentTime();
        UrlBuilder.Instance.SetLong( lastMatchListUpdateTimePlayerPrefKey, currentTime );
    }

    public bool IsMatchListFresh()
    {
        long LastUpdateTime = UrlBuilder.Instance.GetLong( lastMatchListUpdateTimePlayerPrefKey, -1 );
        long CurrentTime = UnixTimeConverter.GetUTCCurrentTime();

        // With a timeout of 300, a stored time of 1000 and a current time of 1200, the gap is 200
        // and the list counts as fresh. After a reset the stored -1 makes the gap one more than
        // the current time.
        return ( CurrentTime - LastUpdateTime ) <= matchListValidityTimeOut;
    }

    public void ResetMatchListTime()
    {
        UrlBuilder.Instance.SetLong( lastMatchListUpdateTimePlayerPrefKey, -1 );
    }

    public T GetMatchForMode( MultiplayerMatch.MatchType InMatchFormat, MatchResultReporter.CreateMatchResponse InMatchType, bool InSortList = true )
    {
        return CreateMatchForMode( InMatchFormat, InMatchType, InSortList ) as T;
    }

    /// <summary>
    /// Unlike UpsertMatch, this does no lookup by ID, so every call adds a new entry built from the
    /// join data.
    /// </summary>
    public MultiplayerMatch CreateMatchForMode( MultiplayerMatch.MatchType InMatchFormat, MatchResultReporter.CreateMatchResponse InMatchType, bool InSortList = true )
    {
        T match = new T();
        match.ApplyJoinInfo( InMatchFormat, InMatchType );

        ( ( Initializer< T > )this ).AddMatch( match, false, InSortList, true, -1 );

        return match;
    }

    public virtual bool IsCachingEnabled() { return true; }

    /// <summary>
    /// Inside an explicit implementation, the unqualified call resolves to the Serialize member
    /// visible on the class rather than back to this interface method; TryDeserialize below works
    /// the same way.
    /// </summary>
    string BotGroup.Serialize< T2 >( T2            Value
                                   , string        Key
                                   )
    {
        return Serialize( Value
                        , Key
                        );
    }

    bool BotGroup.TryDeserialize< T2 >( string Key
                                      ,  ref T2    Value
                                      )
    {
        return TryDeserialize( Key
                             ,  ref Value
                             );
    }

    public abstract MultiplayerMatch.MatchScope GetMatchScope();
}

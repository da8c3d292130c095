/*
 * Declares the contract of a match list cache as seen without its match type. It adds three
 * default interface methods that only alias other members.
 */
using System.Collections.Generic;

// A cached list of multiplayer matches of one scope (MatchListCache<T>), seen without its match type.
public interface BotGroup
{
	void FillMatchList(ref List<MultiplayerMatch> matches);
	void SyncMatches(MatchResultReporter.BotRecord[] records);
	bool IsMatchListFresh();
	bool IsCachingEnabled();
	MultiplayerMatch.MatchScope GetMatchScope();
	MultiplayerMatch UpsertMatch(MatchResultReporter.BotDefinition definition);
	MultiplayerMatch CreateMatchForMode(MultiplayerMatch.MatchType matchType, MatchResultReporter.CreateMatchResponse response, bool sort = true);
	string Serialize<T2>(T2 value, string key);
	bool TryDeserialize<T2>(string json, ref T2 value);
	bool Deserialize<T2>(string json, ref T2 value);

	/// <summary>
	/// Add and GetMatch both forward to UpsertMatch and so behave alike. GetOrCreateMatch forwards
	/// to CreateMatchForMode with the same sort default of true.
	/// </summary>
	MultiplayerMatch Add(MatchResultReporter.BotDefinition definition) { return UpsertMatch(definition); }
	MultiplayerMatch GetMatch(MatchResultReporter.BotDefinition definition) { return UpsertMatch(definition); }
	MultiplayerMatch GetOrCreateMatch(MultiplayerMatch.MatchType matchType, MatchResultReporter.CreateMatchResponse response, bool sort = true) { return CreateMatchForMode(matchType, response, sort); }
}

/*
 * Specializes MultiplayerMatch as the element type used by the match list cache, answering its
 * match-type overrides with fixed Ranked or Unranked values and sending every comparison to the
 * base class's CompareTo.
 */
using System;

[Serializable]
public class RankedScore : MultiplayerMatch, System.IComparable<RankedScore>
{
	/// <summary>
	/// Each CompareBy method, whatever its name, forwards to base.CompareTo with the same argument,
	/// so all of them produce the same ordering; none examines priority, rank, score or any other
	/// named attribute on its own.
	/// </summary>
	public int CompareByPriority(RankedScore other)
	{
		return base.CompareTo(other);
	}

	/// <summary>
	/// GetMatchType, RankKindOfQuaternary, RankKindOfSeptenary and RankKindOfOctonary answer
	/// Unranked, while RankKindOfSecondary, RankKindOfTertiary, RankKindOfQuinary and
	/// RankKindOfSenary answer Ranked, regardless of instance state.
	/// </summary>
	public override MultiplayerMatch.MatchType GetMatchType()
	{
		return MultiplayerMatch.MatchType.Unranked;
	}

	public int CompareByRank(RankedScore other)
	{
		return base.CompareTo(other);
	}

	public override MultiplayerMatch.MatchType RankKindOfSecondary()
	{
		return MultiplayerMatch.MatchType.Ranked;
	}

	public int CompareByScore(RankedScore other)
	{
		return base.CompareTo(other);
	}

	public override MultiplayerMatch.MatchType RankKindOfTertiary()
	{
		return MultiplayerMatch.MatchType.Ranked;
	}

	public int CompareByLevel(RankedScore other)
	{
		return base.CompareTo(other);
	}

	public override MultiplayerMatch.MatchType RankKindOfQuaternary()
	{
		return MultiplayerMatch.MatchType.Unranked;
	}

	public int CompareByAge(RankedScore other)
	{
		return base.CompareTo(other);
	}

	public int CompareByName(RankedScore other)
	{
		return base.CompareTo(other);
	}

	public int CompareByCost(RankedScore other)
	{
		return base.CompareTo(other);
	}

	public override MultiplayerMatch.MatchType RankKindOfQuinary()
	{
		return MultiplayerMatch.MatchType.Ranked;
	}

	public RankedScore()
	{
	}

	public override MultiplayerMatch.MatchType RankKindOfSenary()
	{
		return MultiplayerMatch.MatchType.Ranked;
	}

	public override MultiplayerMatch.MatchType RankKindOfSeptenary()
	{
		return MultiplayerMatch.MatchType.Unranked;
	}

	public int CompareByWeight(RankedScore other)
	{
		return base.CompareTo(other);
	}

	/// <summary>
	/// Satisfies IComparable&lt;RankedScore&gt;, so sorting with the default comparer, for example
	/// through List.Sort, uses the base class ordering.
	/// </summary>
	public int CompareTo(RankedScore other)
	{
		return base.CompareTo(other);
	}

	public override MultiplayerMatch.MatchType RankKindOfOctonary()
	{
		return MultiplayerMatch.MatchType.Unranked;
	}

	public int CompareByDistance(RankedScore other)
	{
		return base.CompareTo(other);
	}
}

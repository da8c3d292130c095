/*
 * Binds the generic MatchListCache base to RankedScore in an abstract class, and defines a
 * concrete PlayerRole that answers its match-scope overrides with fixed values and keeps a static
 * reference to an instance. Each PlayerRole constructor overwrites that reference, so Current and
 * every ReadCurrent accessor return the most recently constructed PlayerRole, or null before any
 * has been built.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics;

public abstract class ComparableItemBase : MatchListCache<RankedScore>
{
	protected ComparableItemBase()
	{
	}
}

public class PlayerRole : ComparableItemBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static PlayerRole current;

	/// <summary>
	/// RoleKindOne, GetMatchScope, RoleKindThree and RoleKindFour answer Player, while RoleKindFive
	/// through RoleKindTen answer None; none of them reads instance state, so each answer is a
	/// constant.
	/// </summary>
	public override MultiplayerMatch.MatchScope RoleKindOne()
	{
		return MultiplayerMatch.MatchScope.Player;
	}

	public override MultiplayerMatch.MatchScope GetMatchScope()
	{
		return MultiplayerMatch.MatchScope.Player;
	}

	public override MultiplayerMatch.MatchScope RoleKindThree()
	{
		return MultiplayerMatch.MatchScope.Player;
	}

	[SpecialName]
	public static PlayerRole ReadCurrentOne()
	{
		return current;
	}

	public static PlayerRole Current
	{
		get
		{
			return current;
		}
		private set
		{
			current = value;
		}
	}

	public override MultiplayerMatch.MatchScope RoleKindFour()
	{
		return MultiplayerMatch.MatchScope.Player;
	}

	[SpecialName]
	public static PlayerRole ReadCurrentTwo()
	{
		return current;
	}

	public override MultiplayerMatch.MatchScope RoleKindFive()
	{
		return MultiplayerMatch.MatchScope.None;
	}

	[SpecialName]
	public static PlayerRole ReadCurrentSeven()
	{
		return current;
	}

	[SpecialName]
	public static PlayerRole ReadCurrentThree()
	{
		return current;
	}

	/// <summary>
	/// Because registration happens here, creating a second PlayerRole replaces the first as
	/// Current, and nothing clears the reference when an instance is no longer used.
	/// </summary>
	public PlayerRole()
	{
		Current = this;
	}

	[SpecialName]
	public static PlayerRole ReadCurrentFour()
	{
		return current;
	}

	public override MultiplayerMatch.MatchScope RoleKindSix()
	{
		return MultiplayerMatch.MatchScope.None;
	}

	[SpecialName]
	public static PlayerRole ReadCurrentEight()
	{
		return current;
	}

	[SpecialName]
	public static PlayerRole ReadCurrentFive()
	{
		return current;
	}

	public override MultiplayerMatch.MatchScope RoleKindSeven()
	{
		return MultiplayerMatch.MatchScope.None;
	}

	public override MultiplayerMatch.MatchScope RoleKindEight()
	{
		return MultiplayerMatch.MatchScope.None;
	}

	[SpecialName]
	public static PlayerRole ReadCurrentSix()
	{
		return current;
	}

	public override MultiplayerMatch.MatchScope RoleKindNine()
	{
		return MultiplayerMatch.MatchScope.None;
	}

	public override MultiplayerMatch.MatchScope RoleKindTen()
	{
		return MultiplayerMatch.MatchScope.None;
	}
}

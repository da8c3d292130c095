/*
 * Holds a target filter as two values, a filter kind and an inversion flag, and gives them
 * ordering, equality and localized text. Each comparison method orders by kind first and breaks
 * ties on the flag. Each equality method matches only when both values match. The text methods
 * turn the kind into its enum name and pass that name, or a variant chosen when the flag is set,
 * to the shared localization service, so they need that service to be set up first. A nested
 * comparer matches filters on kind alone.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

[Serializable]
public struct TargetFilter : IComparable<TargetFilter>, IEquatable<TargetFilter>
{
    /// <summary>
    /// Json.NET writes and reads the kind under the short key "F".
    /// </summary>
    [JsonProperty("F")]
    public TargetSelection.FilterKind FilterKind;

    /// <summary>
    /// When true, the text methods build a different localization argument than the plain enum
    /// name.
    /// </summary>
    [JsonProperty("I")]
    public bool Inverted;

	public int CompareForSort(TargetFilter other)
	{
		// The kind decides the order first. The flag is checked only when the kinds are equal.
		if (FilterKind != other.FilterKind)
		{
			return FilterKind.CompareTo(other.FilterKind);
		}
		// Bool comparison puts false before true, so for one kind the plain filter sorts ahead of
		// its inverted form, giving a negative result.
		if (Inverted != other.Inverted)
		{
			return Inverted.CompareTo(other.Inverted);
		}
		return 0;
	}

	public bool IsSameAs(TargetFilter other)
	{
		return FilterKind == other.FilterKind && Inverted == other.Inverted;
	}

	public int CompareForOrder(TargetFilter other)
	{
		if (FilterKind != other.FilterKind)
		{
			return FilterKind.CompareTo(other.FilterKind);
		}
		if (Inverted != other.Inverted)
		{
			return Inverted.CompareTo(other.Inverted);
		}
		return 0;
	}

	/// <summary>
	/// This property has only a setter, so Json.NET reads a "Filter" key into the kind field but
	/// never writes it, and output keeps only the "F" key.
	/// </summary>
	[JsonProperty("Filter")]
	public TargetSelection.FilterKind Filter
	{
		set
		{
			FilterKind = value;
		}
	}

	/// <summary>
	/// As with Filter, an "Invert" key is accepted on read and stored in Inverted, while output
	/// carries only "I".
	/// </summary>
	[JsonProperty("Invert")]
	public bool Invert
	{
		set
		{
			Inverted = value;
		}
	}

	public bool IsEquivalentTo(TargetFilter other)
	{
		return FilterKind == other.FilterKind && Inverted == other.Inverted;
	}

	public string DescribeWinner()
	{
		// The converted kind is turned into its name text, which is used as the argument unless
		// the flag selects the fixed alternative.
		string arg = EnumConverter.Convert<TargetSelection.FilterKind>(FilterKind).ToString();
		// Passes a single-element array of null strings as the extra arguments.
		return ((LocalizationService)LanguageManager.Instance).Localize("Player slot#{0} won! (gameOverHash={1}, turn={2})", Inverted ? $"if 2 c" : arg, new string[1]);
	}

	public bool DiffersFrom(TargetFilter other)
	{
		return FilterKind != other.FilterKind || Inverted != other.Inverted;
	}

	public void SetInvertedFlag(bool value)
	{
		Inverted = value;
	}

	public bool DiffersFromOther(TargetFilter other)
	{
		return FilterKind != other.FilterKind || Inverted != other.Inverted;
	}

	/// <summary>
	/// Implements IComparable with the same two-step rule as the other comparison methods, so
	/// sorted collections order filters the same way those methods do.
	/// </summary>
	public int CompareTo(TargetFilter other)
	{
		if (FilterKind != other.FilterKind)
		{
			return FilterKind.CompareTo(other.FilterKind);
		}
		if (Inverted != other.Inverted)
		{
			return Inverted.CompareTo(other.Inverted);
		}
		return 0;
	}

	public string DescribeSteamId()
	{
		string arg = EnumConverter.Convert<TargetSelection.FilterKind>(FilterKind).ToString();
		return ((LocalizationService)LanguageManager.Instance).Localize("Steam ID: {0}", Inverted ? $"campaign" : arg, new string[1]);
	}

	public void SetFilterKind(TargetSelection.FilterKind value)
	{
		FilterKind = value;
	}

	public int CompareForRank(TargetFilter other)
	{
		if (FilterKind != other.FilterKind)
		{
			return FilterKind.CompareTo(other.FilterKind);
		}
		if (Inverted != other.Inverted)
		{
			return Inverted.CompareTo(other.Inverted);
		}
		return 0;
	}

	public void AssignInverted(bool value)
	{
		Inverted = value;
	}

	public void AssignFilterKind(TargetSelection.FilterKind value)
	{
		FilterKind = value;
	}

	public string DescribeLabel()
	{
		string arg = EnumConverter.Convert<TargetSelection.FilterKind>(FilterKind).ToString();
		return ((LocalizationService)LanguageManager.Instance).Localize("SGCS", Inverted ? $"MSS" : arg, new string[1]);
	}

	public void ReplaceFilterKind(TargetSelection.FilterKind value)
	{
		FilterKind = value;
	}

	public string DescribeTargetFilter()
	{
		string text = EnumConverter.Convert<TargetSelection.FilterKind>(FilterKind).ToString();
		// Passes the kind name as the argument, with "_Invert" appended when the flag is set. For
		// example, an inverted filter whose kind is named X sends "X_Invert".
		return ((LocalizationService)LanguageManager.Instance).Localize("AI/AINodeTargetFilter", Inverted ? text + "_Invert" : text, new string[0]);
	}

	/// <summary>
	/// Returns exactly the result of the method it calls and adds nothing of its own.
	/// </summary>
	public string ToSteamIdText()
	{
		return DescribeSteamId();
	}

	public string DescribePattern()
	{
		string text = EnumConverter.Convert<TargetSelection.FilterKind>(FilterKind).ToString();
		return ((LocalizationService)LanguageManager.Instance).Localize("dls", Inverted ? text + "_Invert" : text, new string[0]);
	}

	/// <summary>
	/// String conversion uses the target-filter text built by DescribeTargetFilter.
	/// </summary>
	public override string ToString()
	{
		return DescribeTargetFilter();
	}

	public string ToDisplayText()
	{
		return DescribeSteamId();
	}

	public bool DiffersBy(TargetFilter other)
	{
		return FilterKind != other.FilterKind || Inverted != other.Inverted;
	}

	public string DescribeWarning()
	{
		string arg = EnumConverter.Convert<TargetSelection.FilterKind>(FilterKind).ToString();
		return ((LocalizationService)LanguageManager.Instance).Localize("-", Inverted ? $"CannotDeleteLastAIWarning" : arg, new string[1]);
	}

	public bool DiffersByInvert(TargetFilter other)
	{
		return FilterKind != other.FilterKind || Inverted != other.Inverted;
	}

	public bool IsMatch(TargetFilter other)
	{
		return FilterKind == other.FilterKind && Inverted == other.Inverted;
	}

	public string ToDisplayLabel()
	{
		return DescribeLabel();
	}

	public string DescribeMarker()
	{
		string arg = EnumConverter.Convert<TargetSelection.FilterKind>(FilterKind).ToString();
		// Uses the same argument rule as DescribeTargetFilter, with "_Invert" appended when
		// inverted, but passes a one-element array where that method passes an empty one.
		return ((LocalizationService)LanguageManager.Instance).Localize("MD_{0}_{1}_#{2}", Inverted ? arg + "_Invert" : arg, new string[1]);
	}

	/// <summary>
	/// Implements IEquatable. Two filters are equal only when both the kind and the flag match.
	/// </summary>
	public bool Equals(TargetFilter other)
	{
		return FilterKind == other.FilterKind && Inverted == other.Inverted;
	}

	public int CompareAscending(TargetFilter other)
	{
		if (FilterKind != other.FilterKind)
		{
			return FilterKind.CompareTo(other.FilterKind);
		}
		if (Inverted != other.Inverted)
		{
			return Inverted.CompareTo(other.Inverted);
		}
		return 0;
	}

	public void StoreFilterKind(TargetSelection.FilterKind value)
	{
		FilterKind = value;
	}

	/// <summary>
	/// An equality comparer that ignores the flag, so a filter and its inverted form count as one
	/// key wherever this comparer is used.
	/// </summary>
	public class FilterComparer : IEqualityComparer<TargetFilter>
	{
		/// <summary>
		/// Shared instance, so callers can use this comparer without creating a new one.
		/// </summary>
		public static readonly FilterComparer Default = new FilterComparer();

		public bool ComparePrimaryKey(TargetFilter x, TargetFilter y)
		{
			return x.FilterKind == y.FilterKind;
		}

		public int HashKindPrimary(TargetFilter obj)
		{
			return obj.GetHashCode();
		}

		public int HashKindSecondary(TargetFilter obj)
		{
			return obj.GetHashCode();
		}

		public bool MatchPrimaryKey(TargetFilter x, TargetFilter y)
		{
			return x.FilterKind == y.FilterKind;
		}

		public int HashKindTertiary(TargetFilter obj)
		{
			return obj.GetHashCode();
		}

		public int HashKindQuaternary(TargetFilter obj)
		{
			return obj.GetHashCode();
		}

		public int HashKindQuinary(TargetFilter obj)
		{
			return obj.GetHashCode();
		}

		public int HashKindSenary(TargetFilter obj)
		{
			return obj.GetHashCode();
		}

		public bool SameGroupKey(TargetFilter x, TargetFilter y)
		{
			return x.FilterKind == y.FilterKind;
		}

		public bool SameKindKey(TargetFilter x, TargetFilter y)
		{
			return x.FilterKind == y.FilterKind;
		}

		public int HashKindSeptenary(TargetFilter obj)
		{
			return obj.GetHashCode();
		}

		/// <summary>
		/// Returns the hash of the whole struct.
		/// </summary>
		public int GetHashCode(TargetFilter obj)
		{
			return obj.GetHashCode();
		}

		public int HashKindOctonary(TargetFilter obj)
		{
			return obj.GetHashCode();
		}

		public int HashKindNonary(TargetFilter obj)
		{
			return obj.GetHashCode();
		}

		public bool KindEquals(TargetFilter x, TargetFilter y)
		{
			return x.FilterKind == y.FilterKind;
		}

		/// <summary>
		/// The IEqualityComparer member. It compares the kind alone, unlike the struct's own
		/// Equals.
		/// </summary>
		public bool Equals(TargetFilter x, TargetFilter y)
		{
			return x.FilterKind == y.FilterKind;
		}

		public int HashKindDenary(TargetFilter obj)
		{
			return obj.GetHashCode();
		}

		public int HashKindUndenary(TargetFilter obj)
		{
			return obj.GetHashCode();
		}

		public bool KindMatches(TargetFilter x, TargetFilter y)
		{
			return x.FilterKind == y.FilterKind;
		}
	}
}

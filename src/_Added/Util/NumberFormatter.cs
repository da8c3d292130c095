/*
 * Turns integers into invariant-culture text, signed text and Roman numerals, and supplies small
 * integer helpers for rounding, sign, bit flags and a square root. FormatNumber and FormatSigned
 * build on Format, and GetAbsoluteEloChangeString builds on FormatSigned; the helpers share no
 * state.
 */
using System;
using System.Globalization;
using System.Text;

// Number texts and the integer maths the fixed-point simulation uses.
public static class NumberFormatter
{

	/// <summary>
	/// The invariant culture keeps the digits and the minus sign the same whatever the device
	/// locale is.
	/// </summary>
	public static string Format(long value) { return value.ToString(CultureInfo.InvariantCulture); }
	public static string FormatNumber(long value) { return Format(value); }

	// "+5", "-5", "0"
	public static string FormatSigned(long value) { return value > 0L ? "+" + Format(value) : Format(value); }

	// Elo change shown after a level: " (+12)", " (-12)", nothing when unchanged
	public static string GetAbsoluteEloChangeString(int change)
	{
		// An int change is widened to long for FormatSigned, so 12 gives " (+12)" and -3 gives "
		// (-3)".
		return change == 0 ? string.Empty : string.Format(" ({0})", FormatSigned(change));
	}

	public static string ToRoman(int value)
	{
		// Zero and negative numbers have no Roman form, so they come back as plain digits.
		if (value <= 0)
		{
			return Format(value);
		}
		// Greedy conversion: each value, largest first, is taken away as often as it fits. The
		// subtractive pairs keep the result canonical; for example, 1994 gives M, CM, XC and IV,
		// which is MCMXCIV.
		int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
		string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < values.Length; i++)
		{
			while (value >= values[i])
			{
				builder.Append(numerals[i]);
				value -= values[i];
			}
		}
		return builder.ToString();
	}

	public static int CeilToInt(float value) { return (int)Math.Ceiling(value); }
	/// <summary>
	/// Math.Round rounds halves to the even neighbour by default, so 2.5 gives 2 and 3.5 gives 4.
	/// </summary>
	public static long ToFixed(float value) { return (long)Math.Round(value); }
	public static long Sign(long value) { return value > 0L ? 1L : value < 0L ? -1L : 0L; }

	// Bit flags
	public static bool IsBitSet(int value, int bit) { return (value & (1 << bit)) != 0; }
	/// <summary>
	/// Sets the bit when state is true and clears it otherwise; for example, (5, 1, true) gives 7
	/// and (7, 0, false) gives 6.
	/// </summary>
	public static int GENPPMNBAHO(int value, int bit, bool state) { return state ? value | (1 << bit) : value & ~(1 << bit); }

	// Integer square root (floor), no floating point
	public static long Sqrt(long value)
	{
		if (value <= 0L)
		{
			return 0L;
		}
		long x = value;
		// Newton's iteration starts at value and moves downward, each step averaging x and value /
		// x. The loop ends once the estimate stops falling, which leaves the floor of the root.
		// For 10 it goes 10, 5, 3, then yields 3.
		long y = (x + 1L) / 2L;
		while (y < x)
		{
			x = y;
			y = (x + value / x) / 2L;
		}
		return x;
	}
}

/*
 * Rounds floats to integers and draws a weighted index from the caller's random source.
 */
using System;

public static class SnapMath
{

	/// <summary>
	/// Halves round to even, so 2.5 gives 2 and 3.5 gives 4.
	/// </summary>
	public static int RoundToInt(float value) { return (int)Math.Round(value); }

	public static long ToFixed(float value) { return (long)Math.Round(value); }

	// Index drawn with probability weight / total weight
	public static int PickWeightedIndex(int[] weights, Random random)
	{
		long total = 0L;
		for (int i = 0; i < weights.Length; i++)
		{
			total += Math.Max(0, weights[i]);
		}
		if (total <= 0L)
		{
			return 0;
		}
		// With weights 1 and 3, roll 0 gives index 0 and rolls 1 to 3 give index 1.
		long roll = random.NextInt64(0L, total);
		for (int i = 0; i < weights.Length; i++)
		{
			roll -= Math.Max(0, weights[i]);
			if (roll < 0L)
			{
				return i;
			}
		}
		return weights.Length - 1;
	}
}

using System;

// Random ints from the caller's source, or from a shared one when it passes null.
public static class RandomRange
{
	static readonly Random shared = new Random();

	// min inclusive, max exclusive; a reversed range is taken the other way round
	public static int Next(int min, int max, Random random = null)
	{
		if (max < min)
		{
			int swap = min;
			min = max + 1;
			max = swap + 1;
		}
		if (max == min)
		{
			return min;
		}
		return (random ?? shared).Next(min, max);
	}

	public static int Range(int min, int max, Random random = null) { return Next(min, max, random); }
}

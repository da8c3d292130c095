using System;

// Deterministic rolls of the match simulation: every roll draws from the caller's seeded source.
public static class HitRoller
{

	// True with probability chance / pool
	public static bool Roll(Random random, long chance, long pool)
	{
		if (pool <= 0L)
		{
			return chance > 0L;
		}
		return random.NextInt64(0L, pool) < chance;
	}

	// min and max inclusive
	public static int Range(Random random, int min, int max)
	{
		if (max <= min)
		{
			return min;
		}
		return (int)random.NextInt64(min, (long)max + 1L);
	}
}

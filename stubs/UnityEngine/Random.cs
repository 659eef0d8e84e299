// Stand-in for UnityEngine.Random (Unity engine): pseudo-random numbers from a seed; a fixed one until InitState,
// so tests repeat (the Host seeds it from the clock, as the player does).
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random generator = new System.Random(0);

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		// Both ends can come out.
		public static float Range(float minInclusive, float maxInclusive)
		{
			float t = generator.Next(0, (1 << 24) + 1) / (float)(1 << 24);
			return minInclusive + (maxInclusive - minInclusive) * t;
		}

		// The upper end is excluded; equal ends give min; with min above max the result lies in (max, min].
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive)
				return (int)(minInclusive + generator.NextInt64((long)maxExclusive - minInclusive));
			if (minInclusive > maxExclusive)
				return (int)(minInclusive - generator.NextInt64((long)minInclusive - maxExclusive));
			return minInclusive;
		}
	}
}

// Stand-in for UnityEngine (Unity engine): Random, a pseudo-random source (System.Random inside).

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        /// <summary>A number from 0 to 1.</summary>
        public static float value => (float)s_Rng.NextDouble();

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        /// <summary>An int from min (included) to max (excluded); min when they are equal.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
                return s_Rng.Next(minInclusive, maxExclusive);
            if (minInclusive == maxExclusive)
                return minInclusive;
            // Reversed bounds: a value from max (excluded) to min (included).
            return s_Rng.Next(maxExclusive + 1, minInclusive + 1);
        }
    }
}

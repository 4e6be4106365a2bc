// Stand-in for UnityEngine.Random (engine not available here): one System.Random behind every member.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _rng = new System.Random();

        // max is exclusive (as the engine's int Range); an empty range gives min.
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? _rng.Next(minInclusive, maxExclusive) : minInclusive;

        // Both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)_rng.NextDouble() * (maxInclusive - minInclusive);

        public static float value => (float)_rng.NextDouble();
    }
}

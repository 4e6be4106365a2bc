// Stand-in for UnityRandom, the seeded random number generator the decks shuffle with (not available here):
// System.Random with the given seed, so the same seed always gives the same sequence.
public class UnityRandom
{
    private readonly System.Random _random;

    public UnityRandom(int seed) { _random = new System.Random(seed); }

    /// <summary>An int from min (inclusive) to max (exclusive); min when max is not above min.</summary>
    public int Range(int min, int max) => max <= min ? min : _random.Next(min, max);
}

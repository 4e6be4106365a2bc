/*
 * Gives cards a string-based identity and their deck-building data. CardDataId compares by its Id
 * string, so two separate instances with the same string are equal. CatCardData builds a new
 * CardDataId from its GameObject name on every read, so id comparisons work only through that
 * value equality. CountPerDeck works out how many copies of a card go into a deck, adding extra
 * copies once three or four players are playing. A small-deck or tutorial setting overrides all of
 * this and gives one copy.
 */
using UnityEngine;

public class CardDataId
{
    public readonly string Id;
    public CardDataId(string id)
    {
        Id = id;
    }

    public static bool operator==(CardDataId lhs, CardDataId rhs)
    {
        // A null left side equals only a null right side; otherwise the instance Equals decides.
        if (ReferenceEquals(lhs, null)) return ReferenceEquals(rhs, null);
        return lhs.Equals(rhs);
    }

    public static bool operator!=(CardDataId lhs, CardDataId rhs)
    {
        return !(lhs == rhs);
    }

    protected bool Equals(CardDataId other)
	{
		return other != null && string.Equals (Id, other.Id);
	}

	public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        // Requires the exact same runtime type, so a subclass instance never equals a base
        // instance with the same Id.
        if (obj.GetType() != GetType()) return false;
        return Equals((CardDataId)obj);
    }

	public override int GetHashCode()
	{
		// A null Id hashes to 0, consistent with two null-Id instances comparing equal.
		return Id != null ? Id.GetHashCode() : 0;
	}
}

public class CatCardData : MonoBehaviour
{
	public enum CardType
    {
        none = 0,

        back,
        cat,
        costume,
        food,
		other,
        stray,
        toy,

        noof
    }

	[SerializeField]
	int _level3CountPerDeck;
	[SerializeField]
	int _level4CountPerDeck;

	public CardDataId Id
	{
		get
		{
			// Returns a fresh object each call, so reference comparison of two reads would differ;
			// use == or Equals.
			return new CardDataId(gameObject.name);
		}
	}

    public Sprite CatSprite;
	public Sprite CatSpriteSmall;
	public Texture2D CatAnimAtlas;

    public CardType Type;

	[SerializeField]
	int _countPerDeck = 1;

    public virtual int CountPerDeck(int playerCount)
    {
		// Small deck or tutorial forces exactly one copy regardless of player count or configured
		// counts.
		if (CatGameGlobalSettings.UseSmallDeck || CatGameGlobalSettings.RunTutorial)
		{
			return 1;
		}

		// Worked example: base 1, level-3 extra 1, level-4 extra 2 gives 2 copies with three
		// players and 4 with four; under three players only the base 1.
		int level3Count = (playerCount >= 3) ? _level3CountPerDeck : 0;
		int level4Count = (playerCount >= 4) ? _level4CountPerDeck : 0;

		return _countPerDeck + level3Count + level4Count;
    }

    void DrawPreview()
    {
        // Draws nothing when no sprite is assigned; otherwise shows its texture inside a boxed
        // vertical layout.
        if (CatSprite == null) return;

        GUILayout.BeginVertical(GUI.skin.box);
        GUILayout.Label(CatSprite.texture);
        GUILayout.EndVertical();
    }
}

/*
 * Maps a card's data to one of the colours set in the inspector. GetCardColour checks food first,
 * then an item component, then falls back to the card's type. Unknown food or item values log an
 * error and return white, so a bad card still gets drawn, just in white.
 */
using UnityEngine;

public class CardColourData : MonoBehaviour
{
	// Card types
	[Header("Card Types")]
	public Color catColour;
	public Color strayColour;
	public Color toyColour;
	public Color costumeColour;

	// Food
	[Header("Food")]
	public Color tunaColour;
	public Color meatColour;
	public Color milkColour;
	public Color wildColour;

	// Items
	[Header("Items")]
	public Color catnipColour;
	public Color lostCatColour;
	public Color sprayColour;

	// Card components
	[Header("Card Components")]
	public Color scoreTextActiveColour;
	public Color scoreTextInactiveColour;

	/// <summary>
	/// Food cards must carry a CatCardFoodData component, because its Type is read with no null
	/// check.
	/// </summary>
	public Color GetCardColour(CatCardData cardData)
	{
		if (cardData.Type == CatCardData.CardType.food)
		{
			return GetFoodColour(cardData.GetComponent<CatCardFoodData>().Type);
		}

		// A non-food card that has an item component takes its item colour ahead of its card-type
		// colour.
		var itemData = cardData.GetComponent<CatCardItemData>();
		if (itemData != null)
		{
			return GetItemColour(itemData.Type);
		}

		return GetCardColour(cardData.Type);
	}

	/// <summary>
	/// Private overload on the enum. Any type other than stray, toy or costume falls to the default
	/// and gets catColour.
	/// </summary>
	Color GetCardColour(CatCardData.CardType cardType)
	{
		switch (cardType)
		{
			case CatCardData.CardType.stray:
				return strayColour;
			case CatCardData.CardType.toy:
				return toyColour;
			case CatCardData.CardType.costume:
				return costumeColour;
			default:
				return catColour;
		}
	}

	Color GetFoodColour(CatCardFoodData.FoodType foodType)
	{
		switch (foodType)
		{
			case CatCardFoodData.FoodType.tuna:
				return tunaColour;
			case CatCardFoodData.FoodType.meat:
				return meatColour;
			case CatCardFoodData.FoodType.milk:
				return milkColour;
			case CatCardFoodData.FoodType.wild:
				return wildColour;
			default:
				Debug.LogError("Invalid food type on card.");
				return Color.white;
		}
	}

	/// <summary>
	/// Item types with no case here leave the switch, log an error and return white.
	/// </summary>
	Color GetItemColour(CatCardItemData.ItemType itemType)
	{
		switch (itemType)
		{
			case CatCardItemData.ItemType.catnip:
				return catnipColour;
			case CatCardItemData.ItemType.lostCat:
				return lostCatColour;
			case CatCardItemData.ItemType.sprayBottle:
				return sprayColour;
		}

		Debug.LogError("Invalid item type on card.");
		return Color.white;
	}
}

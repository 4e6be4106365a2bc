using CatGame.Scripts.Logic;
using UnityEngine;


public class Truffle : MonoBehaviour, ICatScore, ICatCardEventHandler
{
	public int CalcScore(GameCatteryCard card, GameState gameState, int owningPlayerIndex)
	{
		if(!card.IsFed())
		{
			return Scoring.UnfedCatScore;
		}
		
		int[] foodCounts = card.GetAllFoodCounts();

		// Find the last non-zero food type in the array
		CatCardFoodData.FoodType fedFoodType = CatCardFoodData.FoodType.noof;
		for (int i = 0; i < foodCounts.Length; i++)
		{
			if (foodCounts[i] > 0)
			{
				// Later indices overwrite earlier ones, so with tuna and milk both held the
				// higher-indexed type wins.
				fedFoodType = (CatCardFoodData.FoodType)i;
			}
		}
		
		// If no food was found, treat the cat as unfed
		if (fedFoodType == CatCardFoodData.FoodType.noof)
		{
			return Scoring.UnfedCatScore;
		}
		
        // Count other fed cats that require the same food type
        int total = 0;
        foreach (GameCatteryCard otherCard in gameState.Current.Players[owningPlayerIndex].Cattery.Cats)
        {
	        // Skip comparing this cat against itself
	        if (otherCard.Data.Id.Id == card.Data.Id.Id)
	        {
		        continue;
	        }
	        
	        // Wild food assigned in place of the chosen type counts as that type.
	        if (otherCard.IsFed() && (otherCard.GetFoodCount(fedFoodType) + otherCard.GetWildFoodAssigned(fedFoodType)) > 0)
			{
				total += 2;
			}
        }

        return total;
    }
    
	public void OnAddedToCattery(GameCatteryCard card, GameCattery cattery)
	{
	}

	public void OnFoodAssigned(GameCatteryCard card, GameCattery cattery, CatCardFoodData.FoodType foodType)
	{
		// Truffle has no requirements after it's fed,
		// we use the requirements to indicate what food it CAN be fed.
		card.CatData.hasNoRequirements = false;
	
		// Clears all three requirements, so only the type just given stays marked, at 1.
		card.CatData.tunaRequirement = 0;
		card.CatData.meatRequirement = 0;
		card.CatData.milkRequirement = 0;
	
		switch (foodType)
		{
			case CatCardFoodData.FoodType.tuna:
				card.CatData.tunaRequirement = 1;
				break;
			case CatCardFoodData.FoodType.meat:
				card.CatData.meatRequirement = 1;
				break;
			case CatCardFoodData.FoodType.milk:
				card.CatData.milkRequirement = 1;
				break;
		}
	}


	public void OnFoodRemoved(GameCatteryCard card, GameCattery cattery)
	{
		// Requirements keep their last values; only the flag resets, even if some food is still on
		// the card.
		card.CatData.hasNoRequirements = true;
	}
}

using System.Linq;
using CatGame.Scripts.Logic;
using UnityEngine;


public class Waffle : MonoBehaviour, ICatScore, ICatCardEventHandler
{
	public int CalcScore(GameCatteryCard card, GameState gameState, int owningPlayerIndex)
	{
		if(!card.IsFed())
		{
			return Scoring.UnfedCatScore;
		}

		int[] foodCounts = card.GetAllFoodCounts();

        int foodEaten = 0;
        for (int i = 0; i < foodCounts.Length; i++)
        {
            foodEaten += foodCounts[i];
        }

        return foodEaten * 3;
    }
    
	public void OnAddedToCattery(GameCatteryCard card, GameCattery cattery)
	{
	}

	public void OnFoodAssigned(GameCatteryCard card, GameCattery cattery, CatCardFoodData.FoodType foodType)
	{
		// Waffle has no requirements after it's fed,
		// we use the requirements to indicate what food it CAN be fed.
		// Special case is when waffle has been fed WILD food,
		// in this case there is a special requirement for 4 of SAME food type,
		// so we count all food given. If only a single food has been fed, use it.
		// Otherwise, collapse the state simply back to "fed with wild",
		// dash will be used to communicate that waffle has more food than 1.

		if (card.GetAllFoodCounts().Sum() > 1)
		{
			return;
		}

		card.CatData.acceptsWild = true;
	
		card.CatData.hasNoRequirements = false;
	
		card.CatData.tunaRequirement = 0;
		card.CatData.meatRequirement = 0;
		card.CatData.milkRequirement = 0;
	
		switch (foodType)
		{
			case CatCardFoodData.FoodType.tuna:
				card.CatData.tunaRequirement = 4;
				break;
			case CatCardFoodData.FoodType.meat:
				card.CatData.meatRequirement = 4;
				break;
			case CatCardFoodData.FoodType.milk:
				card.CatData.milkRequirement = 4;
				break;
		}
	}


	public void OnFoodRemoved(GameCatteryCard card, GameCattery cattery)
	{
		// The card stays in its fed configuration until its last food is taken back.
		if (card.GetAllFoodCounts().Sum() > 0)
		{
			return;
		}

		card.CatData.acceptsWild = false;
		card.CatData.hasNoRequirements = true;
	}
}

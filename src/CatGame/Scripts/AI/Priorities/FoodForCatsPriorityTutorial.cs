using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
	/// <summary>
	/// Simpler food rule that gives medium weight only when a card leaves some need still open.
	/// </summary>
	public class FoodForCatsPriorityTutorial : ScaledWeightedPriority
	{
		public FoodForCatsPriorityTutorial(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
		{
		}

		public FoodForCatsPriorityTutorial (float multiplier) : base(multiplier)
		{
		}

		public override float GetBaseWeight (GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
		{
			GameCattery cattery = GetPlayerCattery (gameState, playerIndex);

			// priority determined by how many food requirements the cat card fills
			int weight = 0;

			int[] totalFoodRequirements = new int[4]; // 0 pizza, 1 box, 2 fish, 3 wild

			foreach (GameCatteryCard catteryCard in cattery.Cats) 
			{
				for (int i = 0; i < totalFoodRequirements.Length; i++) 
				{
					// figure out the total amount of food each food type that this cat card still needs
					var foodType = (CatCardFoodData.FoodType)i;
					totalFoodRequirements [i] += catteryCard.GetFoodRequirement (foodType) - (catteryCard.GetFoodCount (foodType) + catteryCard.GetWildFoodAssigned(foodType));
				}
			}

			foreach (GameCard card in rowColCards) 
			{
				if (card.CatData == null)
				{
					continue;
				}

				// figure out the total amount of food for the row/col
				for (int i = 0; i < totalFoodRequirements.Length; i++) 
				{
					totalFoodRequirements [i] += card.CatData.GetFoodRequirement ((CatCardFoodData.FoodType)i);
				}
			}

			// subtract food we already have
			for (int i = 0; i < totalFoodRequirements.Length; i++) 
			{
				totalFoodRequirements [i] -= cattery.GetFoodCount((CatCardFoodData.FoodType)i);
			}

			foreach(GameCard card in rowColCards)
			{
				CatCardFoodData foodData = card.Data.GetComponent<CatCardFoodData>();
				if (foodData == null) 
				{
					weight += noPriority;
				}
				else if (foodData.Type == CatCardFoodData.FoodType.wild) // wild card is always put to a food type that is the highest needed
				{
					// check to see of there is a need for any food at all
					for(int i = 0; i < totalFoodRequirements.Length; ++i)
					{
						// The wild card is set to the first needed type and scores as food of that
						// type would.
						if(totalFoodRequirements[i] > 0)
						{
							// set the requirement for the typing the wild card will be set
							totalFoodRequirements[i] -= foodData.Amount;
							if (totalFoodRequirements[i] > 0)
							{
								weight += medPriority;
							}
							break;
						}
					}
				}
				else
				{
					totalFoodRequirements [(int)foodData.Type] -= foodData.Amount;
					// Medium priority applies only if need is still above zero after this card; a
					// card that exactly covers the need adds nothing.
					if (totalFoodRequirements [(int)foodData.Type] > 0) 
					{
						weight += medPriority;
					}
				}
			}

			return weight;
		}
	}
}

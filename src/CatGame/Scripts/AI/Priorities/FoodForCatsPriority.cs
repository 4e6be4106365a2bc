using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
	/// <summary>
	/// Scores a row or column by how much of its food covers the player's unmet food needs,
	/// counting the needs of any cats in that same line.
	/// </summary>
	public class FoodForCatsPriority : ScaledWeightedPriority
	{
		public FoodForCatsPriority(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
		{
		}

		public FoodForCatsPriority (float multiplier) : base(multiplier)
		{
		}

		public override float GetBaseWeight (GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
		{
			GameCattery cattery = GetPlayerCattery (gameState, playerIndex);

			// priority determined by how many food requirements the cat card fills
			int weight = 0;

			// Slot 3 counts wild requirements, so the index order must match the FoodType enum
			// values.
			int[] totalFoodRequirements = new int[4]; // 0 pizza, 1 box, 2 fish, 3 wild

			foreach (GameCatteryCard catteryCard in cattery.Cats) 
			{
				for (int i = 0; i < totalFoodRequirements.Length; i++) 
				{
					// figure out the total amount of food each food type that this cat card still needs
					var foodType = (CatCardFoodData.FoodType)i;
					// The outstanding need per cat is its requirement minus the food already
					// assigned to it, including wild food assigned to that type.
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

			// Each food card uses up part of the running need, so two cards of the same type in a
			// line score the second one against the smaller remainder.
			foreach(GameCard card in rowColCards)
			{
				CatCardFoodData foodData = card.Data.GetComponent<CatCardFoodData>();
				if(foodData == null) weight += noPriority;
				else if(foodData.Type == CatCardFoodData.FoodType.wild) // wild card is always put to a food type that is the highest needed
				{
					// weighted the same as pizza wherever there is a need
					// check to see of there is a need for any food at all
					for(int i = 0; i < totalFoodRequirements.Length; ++i)
					{
						if(totalFoodRequirements[i] > 0)
						{
							// set the requirement for the typing the wild card will be set
							totalFoodRequirements[i] -= foodData.Amount;
							weight += highPriority;
							break;
						}
					}
				}
				else if (totalFoodRequirements[(int)foodData.Type] <= 0) // if the cattery has more than enough food do nothing
				{
					totalFoodRequirements[(int)foodData.Type] -= foodData.Amount;

					// Surplus food costs weight only once the surplus reaches two or more.
					if(totalFoodRequirements[(int)foodData.Type] <= -2)
					{
						weight -= highPriority;
					}
					else
					{
						weight += noPriority;
					}
				}
				else
				{
					totalFoodRequirements [(int)foodData.Type] -= foodData.Amount;
					weight += highPriority;
					// Larger food cards earn one extra point per unit above one, so a 3-food card
					// adds 3 + 2 = 5.
					weight += foodData.Amount - 1;
				}
			}

			return weight;
		}
	}
}

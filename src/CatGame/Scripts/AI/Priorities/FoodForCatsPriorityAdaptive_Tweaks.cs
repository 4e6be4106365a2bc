using CatGame.Scripts.Logic;
using System.Linq;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
	/// <summary>
	/// Variant of the adaptive food rule that skips cats already covered by another card, subtracts
	/// the food counters, and keeps the reserve longer.
	/// </summary>
	public class FoodForCatsPriorityAdaptive_Tweaks : ScaledWeightedPriority
	{
		public FoodForCatsPriorityAdaptive_Tweaks(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
		{
		}

		public FoodForCatsPriorityAdaptive_Tweaks (float multiplier) : base(multiplier)
		{
		}

		public override float GetBaseWeight (GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
		{
			GameCattery cattery = GetPlayerCattery (gameState, playerIndex);

			// priority determined by how many food requirements the cat card fills
			int weight = 0;
			int ownerFoodBonus = 2;

			int[] totalFoodRequirements = new int[3]; // 0 pizza, 1 box, 2 fish

			foreach (GameCatteryCard catteryCard in cattery.Cats) 
			{
				for (int i = 0; i < totalFoodRequirements.Length; i++) 
				{
					// figure out the total amount of food each food type that this cat card still needs

					// skip if another cat on our cattery is fulfilling this requirement
					if (catteryCard.CatData.fedRequirement > -1) 
					{
						continue;
					}

					var foodType = (CatCardFoodData.FoodType)i;
					totalFoodRequirements [i] += catteryCard.GetFoodRequirement (foodType) - (catteryCard.GetFoodCount (foodType) + catteryCard.GetWildFoodAssigned(foodType));
				}
			}
			for (int i = 0; i < totalFoodRequirements.Length; i++)
			{
				// foodCounters is subtracted here and GetFoodCount is subtracted again later, so
				// held food is counted twice against need.
				totalFoodRequirements [i] -= cattery.foodCounters[i];
			}

			// The 2-unit reserve applies only while more than three turns remain.
			if (GetTurnsRemaining(gameState) > 3)
			{
				for (int i = 0; i < totalFoodRequirements.Length; i++) 
				{
					totalFoodRequirements [i] += ownerFoodBonus;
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

			// get the food needs of all players;
			int[,] allPlayersFoodRequirements = new int[gameState.CurrentState.Persistent.PlayerCount, 3];
			for (int i = 0; i < allPlayersFoodRequirements.GetLength (0); i++) 
			{
				var playerCattery = gameState.CurrentState.Current.Players [i].Cattery;
				foreach (GameCatteryCard catteryCard in playerCattery.Cats) 
				{
					for (int foodIdx = 0; foodIdx < allPlayersFoodRequirements.GetLength (1); foodIdx++) 
					{
						// figure out the total amount of food each food type that this cat card still needs
						var foodType = (CatCardFoodData.FoodType)foodIdx;
						allPlayersFoodRequirements [i, foodIdx] += catteryCard.GetFoodRequirement (foodType) - (catteryCard.GetFoodCount (foodType) + catteryCard.GetWildFoodAssigned(foodType));
					}
				}
			}

			foreach (GameCard card in rowColCards)
			{
				CatCardFoodData foodData = card.Data.GetComponent<CatCardFoodData>();
				if (foodData == null) 
				{
					weight += noPriority;
				}
				else if (foodData.Type == CatCardFoodData.FoodType.wild) // wild card is always put to a food type that is the highest needed
				{
					// check to see of there is a need for any food at all
					if (totalFoodRequirements.Sum () > 0) 
					{
						weight += highPriority;
					}

					
				}
				else 
				{
					for (int i = 0; i < allPlayersFoodRequirements.GetLength (0); i++) 
					{
						if (allPlayersFoodRequirements [i, (int)foodData.Type] > 0) 
						{
							weight += lowPriority;
							break;
						}
					}

					// Surplus food is treated as unneeded only in the last three turns; earlier it
					// is still scored as though needed.
					if (totalFoodRequirements [(int)foodData.Type] <= 0 && GetTurnsRemaining(gameState) <= 3) // if the cattery has more than enough food the food should probably be left alone still
					{
						totalFoodRequirements [(int)foodData.Type] -= foodData.Amount;

						// A surplus of two or more adds nothing here, the same as a smaller
						// surplus.
						if (totalFoodRequirements [(int)foodData.Type] <= -2)
						{
						} 
						else 
						{
							weight += noPriority;
						}
					}
					else 
					{
						totalFoodRequirements [(int)foodData.Type] -= foodData.Amount;

						// On the final turn, a card that still leaves need unmet scores nothing.
						if (GetTurnsRemaining(gameState) == 0 && totalFoodRequirements [(int)foodData.Type] > 0) 
						{
							weight += noPriority;
						} 
						else 
						{
							if (totalFoodRequirements [(int)foodData.Type] > -foodData.Amount) 
							{
								weight += highPriority;
							} 
							else 
							{
								weight += noPriority;
							}
							weight += foodData.Amount - 1;
						}
					}
				}
			}

			return weight;
		}
	}
}

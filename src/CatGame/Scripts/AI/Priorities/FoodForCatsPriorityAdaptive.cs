using CatGame.Scripts.Logic;
using System.Linq;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
	/// <summary>
	/// Food rule that also counts every player's needs and keeps a reserve of food in play while
	/// two or more turns remain.
	/// </summary>
	public class FoodForCatsPriorityAdaptive : ScaledWeightedPriority
	{
		public FoodForCatsPriorityAdaptive(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
		{
		}

		public FoodForCatsPriorityAdaptive (float multiplier) : base(multiplier)
		{
		}

		public override float GetBaseWeight (GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
		{
			GameCattery cattery = GetPlayerCattery (gameState, playerIndex);

			// priority determined by how many food requirements the cat card fills
			int weight = 0;
			int ownerFoodBonus = 2;

			// Only the three concrete food types are tracked here; wild is not included.
			int[] totalFoodRequirements = new int[3]; // 0 pizza, 1 box, 2 fish

			foreach (GameCatteryCard catteryCard in cattery.Cats) 
			{
				for (int i = 0; i < totalFoodRequirements.Length; i++) 
				{
					// figure out the total amount of food each food type that this cat card still needs
					var foodType = (CatCardFoodData.FoodType)i;
					totalFoodRequirements [i] += catteryCard.GetFoodRequirement (foodType) - (catteryCard.GetFoodCount (foodType) + catteryCard.GetWildFoodAssigned(foodType));
				}
			}

			if (GetTurnsRemaining(gameState) >= 2)
			{
				for (int i = 0; i < totalFoodRequirements.Length; i++) 
				{
					// While two or more turns remain, every type gets 2 extra units of need, so
					// food is still wanted even when current cats are covered.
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
			// Every player is counted, the one being scored included, so a card the player needs
			// also gets the low bonus.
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
					// One low-priority point is added at most once per card when any player still
					// needs its food type.
					for (int i = 0; i < allPlayersFoodRequirements.GetLength (0); i++) 
					{
						if (allPlayersFoodRequirements [i, (int)foodData.Type] > 0) 
						{
							weight += lowPriority;
							break;
						}
					}

					// The surplus branch is taken only when no turns remain; before that, surplus
					// food falls through to the else branch.
					if (totalFoodRequirements [(int)foodData.Type] <= 0 && GetTurnsRemaining(gameState) <= 0) // if the cattery has more than enough food the food should probably be left alone still
					{
						totalFoodRequirements [(int)foodData.Type] -= foodData.Amount;

						// A card counts as wasted when the need was already at or below zero; with
						// 0 need and a 2-food card the need becomes -2, which is -Amount.
						if (totalFoodRequirements [(int)foodData.Type] <= -foodData.Amount)
						{
							weight -= lowPriority;
						} 
						else 
						{
							weight += noPriority;
						}
					}
					else 
					{
						totalFoodRequirements [(int)foodData.Type] -= foodData.Amount;
						// High priority is given only if some of this card's food went toward a
						// positive need; need 1 and a 2-food card gives -1, which is above -2.
						if(totalFoodRequirements [(int)foodData.Type] > -foodData.Amount)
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

			return weight;
		}
	}
}

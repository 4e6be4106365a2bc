using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
	/// <summary>
	/// Lost-cat rule that advances the running item count for every lost-cat card, so pair parity
	/// alternates across the cards in a line.
	/// </summary>
	public class LostCatPriorityAdaptive : ScaledWeightedPriority
	{
		public LostCatPriorityAdaptive(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
		{
		}

		public LostCatPriorityAdaptive (float multiplier) : base(multiplier)
		{
		}

		public override float GetBaseWeight (GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
		{
			GameCattery cattery = GetPlayerCattery (gameState, playerIndex);

			// priority determined by how many strays are in cattery and on the grid currently
			// highest if wants stray and row/col contains one
			// lowest if doesn't want stray and row/col contains one
			// some priority for row/col containing one if unsure of stray desirability
			int weight = 0;

			bool hasStrays = !gameState.CurrentState.Current.Strays.Empty;
			int numItems = cattery.GetItemCount (CatCardItemData.ItemType.lostCat);

			foreach (GameCard card in rowColCards) 
			{
				CatCardItemData itemData = card.Data.GetComponent<CatCardItemData> ();
				if (itemData == null || itemData.Type != CatCardItemData.ItemType.lostCat)
                {
					weight += noPriority;
				} 
				else if (hasStrays && (numItems % 2 == 1)) 
				{
					numItems++;
					weight += highPriority;
				} 
				else 
				{
					if (hasStrays)
					{
						numItems++;
						weight += medPriority;
						continue;
					}
					else if (!hasStrays && (numItems % 2 == 1))
					{
						numItems++;
						weight += lowPriority;
						continue;
					}

					numItems++;
					weight += noPriority;
				}
			}

			return weight;
		}
	}
}

using CatGame.Scripts.Logic;
using System.Collections.Generic;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
	/// <summary>
	/// Lost-cat rule that also adjusts the weight using per-stray weights for the strays currently
	/// on offer.
	/// </summary>
	public class LostCatPriorityAdaptive_Tweaks : ScaledWeightedPriority
	{
		protected Dictionary<string, StrayWeight> strayWeights;
		public LostCatPriorityAdaptive_Tweaks(float startMultiplier, float finalMultiplier, Dictionary<string, StrayWeight> strayWeights) : base(startMultiplier, finalMultiplier)
		{
			this.strayWeights = strayWeights;
		}

		public LostCatPriorityAdaptive_Tweaks (float multiplier, Dictionary<string, StrayWeight> strayWeights) : base(multiplier)
		{
			this.strayWeights = strayWeights;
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
				if (itemData == null || itemData.Type != CatCardItemData.ItemType.lostCat) {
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

			// Stray adjustments run only when the line already has positive lost-cat weight.
			if (weight > 0) 
			{
				foreach (GameCard card in gameState.CurrentState.Current.Strays._row)
				{
					if (card == null) 
						continue;

					// Every stray id in the row must be a key in strayWeights, otherwise the
					// dictionary lookup throws.
					float strayBaseWeight = strayWeights [card.Data.Id.Id].GetBaseWeight (gameState, playerIndex);

					// give draw priority to stray if player dones't have one it wants
					if (strayBaseWeight > 1f) 
					{
						weight += medPriority;
					}
					else if (strayBaseWeight < 0.3f) 
					{
						weight -= lowPriority;
					}
				}
			}


			return weight;
		}
	}
}

using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
	/// <summary>
	/// Scores lost-cat item cards by the player's item count and whether strays are available.
	/// </summary>
	public class LostCatPriority : ScaledWeightedPriority
	{
		public LostCatPriority(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
		{
		}

		public LostCatPriority (float multiplier) : base(multiplier)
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
                CatCardItemData itemData = card.Data.GetComponent<CatCardItemData>();
                if (itemData == null || itemData.Type != CatCardItemData.ItemType.lostCat)
                {
                    weight += noPriority;
                }
                else if (hasStrays && (numItems % 2 == 1))
                {
                    // The count is advanced only here, so a second lost-cat card in the same line
                    // sees an even count and scores medium.
                    numItems++;
                    weight += highPriority;
                }
                else if (!hasStrays && (numItems % 2 == 1))
                {
                    weight += lowPriority;

                }
                else
                {
                    weight += medPriority;
                }
            }

			return weight;
		}
	}
}

using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
	/// <summary>
	/// Scores cat cards in a line, refusing new cats while too many owned cats are still unfed.
	/// </summary>
	public class CatPriority : ScaledWeightedPriority
	{
		public CatPriority(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
		{
		}

		public CatPriority (float multiplier) : base(multiplier)
		{
		}

		public override float GetBaseWeight (GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
		{
			// maximum cards that needs to be fed before we don't care anymore
			int numNeedsReq = 2;

			GameCattery cattery = GetPlayerCattery (gameState, playerIndex);

			// cat cards less important than food early on since taking cat card means -x points per cat
			// not full-filling = -x points
			int weight = 0;

			int numCardsNotFed = 0;

			// get number of cat cards that need to be fed
			foreach (GameCatteryCard catteryCard in cattery.Cats) 
			{
				if (!catteryCard.IsFed ()) {
					numCardsNotFed ++;
				}
			}


			// Two or more unfed cats return a flat -3 no matter what the line holds.
			if (numCardsNotFed >= numNeedsReq)
				return -highPriority;

			foreach (GameCard card in rowColCards)
			{
                CatCardCatData cardData = card.CatData;
                if (cardData == null)
                {
                    weight += noPriority;
                }
                else if (cardData.hasEffect)
                {
                    weight += highPriority;
                }
                else if (cardData.fedScore >= 3)
                {
                    // A fedScore of 3 or more adds its excess to medium; a fedScore of 5 gives 2 +
                    // 2 = 4.
                    weight += medPriority + (cardData.fedScore - 3);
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

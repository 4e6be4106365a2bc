/*
 * Scales a rule's base weight by a multiplier that moves from startMultiplier to finalMultiplier
 * as the grid deck empties; the single-value constructor keeps it fixed.
 */
using CatGame.Scripts.Logic;
using UnityEngine;


namespace CatGame.Scripts.AI.Priorities
{
	public abstract class ScaledWeightedPriority : WeightedPriority
	{
		public float startMultiplier;
		public float finalMultiplier;

		public abstract float GetBaseWeight (GameStateManager gameState, GameCard[] rowColCards, int playerIndex);

		public ScaledWeightedPriority (float startMultiplier, float finalMultiplier)
		{
			this.startMultiplier = startMultiplier;
			this.finalMultiplier = finalMultiplier;
		}

		public ScaledWeightedPriority (float multiplier)
		{
			startMultiplier = multiplier;
			finalMultiplier = multiplier;
		}

		public override float GetWeight (GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
		{
            // The lerp factor is the share of the deck used: with start 1, final 3 and half the
            // deck left, the multiplier is 2.
            float multiplier = Mathf.Lerp(startMultiplier, finalMultiplier, 1 - GetCardsRemaining(gameState));
            return GetBaseWeight (gameState, rowColCards, playerIndex) * multiplier;
		}
	}
}

/*
 * Grades costume cards in a candidate row or column by comparing the player's costume count with
 * the best opponent's. A costume card adds highPriority while the player is less than two ahead
 * and lowPriority otherwise; non-costume cards add noPriority.
 */
using System;
using CatGame.Scripts.Logic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CatGame.Scripts.AI.Priorities
{
    public class CostumePriority : ScaledWeightedPriority
    {
        public CostumePriority(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
        {
        }

        public CostumePriority(float multiplier) : base(multiplier)
        {
        }
        
        public override float GetBaseWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
        {
            GameCattery cattery = GetPlayerCattery(gameState, playerIndex);
            int priority = 0;
            
            foreach (GameCard card in rowColCards)
            {
                if (card.Data.Type != CatCardData.CardType.costume)
                {
                    priority += noPriority;
                    continue;
                }

                int costumeMaxCount = 0;
                // The maximum is recomputed for every costume card, but the state does not change
                // inside the loop, so each pass gives the same value. The player count here comes
                // from Players.Length.
                for (int p = 0; p < gameState.CurrentState.Current.Players.Length; p++)
                {
                    if (p == playerIndex)
                        continue;

                    GamePlayer opponent = gameState.CurrentState.Current.Players[p];
                    int opponentCostumeCount = opponent.Cattery.GetCardCount(CatCardData.CardType.costume);
                    costumeMaxCount = Math.Max(opponentCostumeCount, costumeMaxCount);
                }

                int costumeCount = cattery.GetCardCount(CatCardData.CardType.costume);

                // costumeCount does not grow per card, so every costume card in the row gets the
                // same grade. Example: with the best opponent at 1, owning 2 gives high and owning
                // 3 gives low.
                if (costumeCount < costumeMaxCount + 2)
                {
                    priority += highPriority;
                }
                else
                {
                    priority += lowPriority;
                }
            }

            return priority;
        }
    }
}

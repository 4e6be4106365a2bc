/*
 * Grades costume cards in a candidate row or column from the costume counts of all players. It
 * returns noPriority at once when the player trails the best opponent by 2 or more with over 3
 * costumes out, or leads with 5 or more out. Otherwise each costume card adds highPriority or
 * medPriority, counting costumes taken earlier in the row.
 */
using System;
using CatGame.Scripts.Logic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CatGame.Scripts.AI.Priorities
{
    public class CostumePriorityAdaptive : ScaledWeightedPriority
    {
        public CostumePriorityAdaptive(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
        {
        }

        public CostumePriorityAdaptive(float multiplier) : base(multiplier)
        {
        }
        
        public override float GetBaseWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
        {
            int opponentMaxCostumeCount = 0;
            int totalCostumeCount = 0;
            for (int p = 0; p < gameState.CurrentState.Persistent.PlayerCount; p++)
            {
                GameCattery playerCattery = gameState.CurrentState.Current.Players[p].Cattery;
                totalCostumeCount += playerCattery.GetCardCount(CatCardData.CardType.costume);
                if (p != playerIndex)
                {
                    opponentMaxCostumeCount = Mathf.Max(opponentMaxCostumeCount, 
                        playerCattery.GetCardCount(CatCardData.CardType.costume));
                }
            }
            
            GameCattery ownedCattery = GetPlayerCattery(gameState, playerIndex);
            int priority = 0;
            
            int costumeCount = ownedCattery.GetCardCount(CatCardData.CardType.costume);

            // && binds before ||. Example: own 0, best opponent 2, total 4 gives 0 <= 0 and 4 > 3,
            // so the result is noPriority.
            if (costumeCount <= opponentMaxCostumeCount - 2 && totalCostumeCount > 3
                || costumeCount > opponentMaxCostumeCount && totalCostumeCount >= 5)
            {
                return noPriority;
            }
            
            // Generate priority for each card
            foreach (GameCard card in rowColCards)
            {
                if (card.Data.Type != CatCardData.CardType.costume)
                {
                    priority += noPriority;
                    continue;
                }

                // Example: own 1, best opponent 0. The first costume card adds high because 1 < 2,
                // and the second, with own now 2, adds medium.
                if (costumeCount == 0 || costumeCount < opponentMaxCostumeCount + 2)
                {
                    priority += highPriority;
                }
                else
                {
                    priority += medPriority;
                }
                costumeCount++;
            }

            return priority;
        }
    }
}

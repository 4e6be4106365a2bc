/*
 * Grades spray bottle item cards in a candidate row or column with a cap of one bottle. When the
 * player holds none, the first bottle card adds highPriority, and reaching the cap ends the loop
 * at the next card.
 */
using System;
using CatGame.Scripts.Logic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CatGame.Scripts.AI.Priorities
{
    public class SprayBottlePriority : ScaledWeightedPriority
    {
        public SprayBottlePriority(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
        {
        }

        public SprayBottlePriority(float multiplier) : base(multiplier)
        {
        }
        
        public override float GetBaseWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
        {
            int priority = 0;
            
            int sprayBottleMax = 1;
            int sprayBottleCount = GetPlayerCattery(gameState, playerIndex).GetItemCount(CatCardItemData.ItemType.sprayBottle);

            foreach (GameCard card in rowColCards)
            {
                // If the player already owns a bottle, the first card adds one noPriority and the
                // loop stops at once.
                if (sprayBottleCount >= sprayBottleMax)
                {
                    priority += noPriority;
                    break;
                }
                
                CatCardItemData itemData = card.Data.GetComponent<CatCardItemData>();

                if (itemData == null || itemData.Type != CatCardItemData.ItemType.sprayBottle)
                {
                    priority += noPriority;
                    continue;
                }
                
                if (sprayBottleCount >= sprayBottleMax)
                {
                    priority += noPriority;
                    break;
                }
                
                priority += highPriority;
                // Raising the count makes the next card hit the cap, so at most one bottle per row
                // scores.
                sprayBottleCount++;
            }

            return priority;
        }
    }
}

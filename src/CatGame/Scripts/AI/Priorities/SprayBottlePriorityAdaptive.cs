/*
 * Grades spray bottle item cards in a candidate row or column with a cap of one bottle, scoring a
 * bottle at medPriority. With none owned, the first bottle card adds medPriority and the next card
 * ends the loop.
 */
using System;
using CatGame.Scripts.Logic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CatGame.Scripts.AI.Priorities
{
    public class SprayBottlePriorityAdaptive : ScaledWeightedPriority
    {
        public SprayBottlePriorityAdaptive(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
        {
        }

        public SprayBottlePriorityAdaptive(float multiplier) : base(multiplier)
        {
        }
        
        public override float GetBaseWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
        {
            int priority = 0;
            
            int sprayBottleMax = 1;
            int sprayBottleCount = GetPlayerCattery(gameState, playerIndex).GetItemCount(CatCardItemData.ItemType.sprayBottle);

            foreach (GameCard card in rowColCards)
            {
                // Owning a bottle already makes the first card add noPriority and stop the loop;
                // non-bottle cards before the first bottle each add noPriority.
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
                
                priority += medPriority;
                sprayBottleCount++;
            }

            return priority;
        }
    }
}

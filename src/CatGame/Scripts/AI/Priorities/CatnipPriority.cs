/*
 * Gives highPriority to each catnip item card in a candidate row or column until the player would
 * reach four catnip. The count includes catnip already owned and catnip taken earlier in the same
 * row.
 */
using System;
using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
    public class CatnipPriority : ScaledWeightedPriority
    {
        public CatnipPriority(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
        {
        }

        public CatnipPriority(float multiplier) : base(multiplier)
        {
        }
        
        public override float GetBaseWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
        {
            GameCattery cattery = GetPlayerCattery(gameState, playerIndex);
            int priority = 0;
            
            int fedCount = 0;
            foreach (GameCatteryCard catteryCard in cattery.Cats)
            {
                if (catteryCard.IsFed())
                {
                    fedCount++;
                }
            }
            int catnipMax = 4;
            int catnipCount = cattery.GetItemCount(CatCardItemData.ItemType.catnip);
            foreach (GameCard card in rowColCards)
            {
                // Once the cap is hit, one noPriority is added and the loop ends, so later cards
                // add nothing. Example: owning 3 with two catnip in the row, the first adds high
                // and raises the count to 4, and the second stops the loop.
                if (catnipCount >= catnipMax)
                {
                    priority += noPriority;
                    break;
                }
                
                CatCardItemData itemData = card.Data.GetComponent<CatCardItemData>();

                if (itemData == null || itemData.Type != CatCardItemData.ItemType.catnip)
                {
                    priority += noPriority;
                    continue;
                }
                
                priority += highPriority;
                catnipCount++;
            }

            return priority;
        }
    }
}

/*
 * Grades catnip item cards in a candidate row or column with a cap of four owned, but reacts to
 * how much catnip all players hold. A player holding 2 or 3 while the table total exceeds 3 gets
 * noPriority at once. Otherwise each catnip card adds highPriority, with one extra point in chosen
 * cases.
 */
using System;
using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
    public class CatnipPriorityAdaptive : ScaledWeightedPriority
    {
        public CatnipPriorityAdaptive(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
        {
        }

        public CatnipPriorityAdaptive(float multiplier) : base(multiplier)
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

            int totalCatnipCount = 0;
            for (int p = 0; p < gameState.CurrentState.Persistent.PlayerCount; p++)
            {
                GameCattery playerCattery = gameState.CurrentState.Current.Players[p].Cattery;
                // This total includes this player's own catnip.
                totalCatnipCount += playerCattery.GetItemCount(CatCardItemData.ItemType.catnip);
            }
            
            // Example: owning 2 while the table holds 4 returns noPriority before any card is
            // read.
            if (catnipCount > 1 && catnipCount < catnipMax && totalCatnipCount > 3)
            {
                return noPriority;
            }
            
            foreach (GameCard card in rowColCards)
            {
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

                // catnipCount rises as the loop takes catnip cards but totalCatnipCount does not,
                // so the bonus tests use the table total from before this row.
                if (catnipCount >= 2 && GetTurnsRemaining(gameState) >= 6
                                     && totalCatnipCount < catnipMax) // tiny bit extra catnip in the early game
                {
                    priority += highPriority + 1;
                }
                else if (catnipCount == 1 || (catnipCount == 3 && totalCatnipCount <= 4))
                {
                    priority += highPriority + 1;
                }
                else
                {
                    priority += highPriority;
                }
                catnipCount++;
            }

            return priority;
        }
    }
}

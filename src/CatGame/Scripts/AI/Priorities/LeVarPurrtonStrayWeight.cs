/*
 * Scores a stray by how evenly the player's cats cover three colours. It counts each colour listed
 * on each owned cat and returns the smallest count times 0.2, before StrayWeight.GetWeight applies
 * the multiplier.
 */
using System.Linq;
using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
    public class LeVarPurrtonStrayWeight : StrayWeight
    {
        public LeVarPurrtonStrayWeight(float multiplier) : base(multiplier)
        {
        }

        public override float GetBaseWeight(GameStateManager gameState, int playerIndex)
        {
            GameCattery cattery = GetPlayerCattery(gameState, playerIndex);
            
            int[] colourTypeCount = new int[3];
                
            foreach (GameCatteryCard cat in cattery.Cats)
            {
                foreach (CatCardCatData.Colour colour in cat.CatData.colours)
                {
                    colourTypeCount[(int)colour] += 1;
                }
            }

            // Example: counts 2, 3 and 1 give 0.2; with no cats every count is 0, so the result is
            // 0.
            return colourTypeCount.Min() * .2f;
        }
    }
}

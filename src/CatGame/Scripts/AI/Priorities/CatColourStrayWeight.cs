/*
 * Scores a stray by how many owned cats show one colour. It starts at 0.5 and adds 0.2 for each
 * cat whose colours include it, and StrayWeight.GetWeight then applies the multiplier.
 */
using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
    public class CatColourStrayWeight : StrayWeight
    {
        private CatCardCatData.Colour _colour;
        
        public CatColourStrayWeight(CatCardCatData.Colour colour, float multiplier) : base(multiplier)
        {
            _colour = colour;
        }

        public override float GetBaseWeight(GameStateManager gameState, int playerIndex)
        {
            GameCattery cattery = GetPlayerCattery(gameState, playerIndex);
            float weight = 0.5f;

            foreach (GameCatteryCard cat in cattery.Cats)
            {
                if (cat.CatData.colours.Contains(_colour))
                {
                    // A cat adds 0.2 once whatever else it lists, so two matching cats give 0.9.
                    weight += 0.2f;
                }
            }
            
            return weight;
        }
    }
}

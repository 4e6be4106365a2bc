/*
 * Grades toy cards in a candidate row or column against the player's toy sets. A toy card adds
 * highPriority if some set already holds at least two toys and lacks this toy's id, and
 * medPriority otherwise; non-toy cards add noPriority.
 */
using System;
using System.Collections.Generic;
using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
    public class ToyPriority : ScaledWeightedPriority
    {
        public ToyPriority(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
        {
        }

        public ToyPriority(float multiplier) : base(multiplier)
        {
        }
        
        public override float GetBaseWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
        {
            GameCattery cattery = GetPlayerCattery(gameState, playerIndex);
            int priority = 0;
            List<List<string>> toySets = cattery.toySets;
            
            foreach (GameCard card in rowColCards)
            {
                CatCardToyData toyData = card.Data.GetComponent<CatCardToyData>();

                if (toyData == null)
                {
                    priority += noPriority;
                    continue;
                }

                bool toyAdded = false;
                foreach (List<string> toySet in toySets)
                {
                    // Example: with sets {A, B} and {C}, toy D adds high through the first set.
                    // Toy A finds the first set already holding it and the second too small, so it
                    // adds medium.
                    if (!toySet.Contains(card.Data.Id.Id) && toySet.Count >= 2)
                    {
                        priority += highPriority;
                        toyAdded = true;
                        break;
                    }
                }

                if (!toyAdded)
                {
                    priority += medPriority;
                }
            }

            return priority;
        }
    }
}

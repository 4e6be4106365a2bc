/*
 * Grades each card in a candidate row or column from a fixed table, ignoring the cattery and the
 * turn count. Non-cats and cats with an effect add noPriority, cats with fedScore 3 or more add
 * lowPriority, and the rest add medPriority.
 */
using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
    public class CatPriorityTutorial : ScaledWeightedPriority
    {
        public CatPriorityTutorial(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
        {
        }

        public CatPriorityTutorial(float multiplier) : base(multiplier)
        {
        }
        
        public override float GetBaseWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
        {
            int priority = 0;
            
            // Generate priority for each card
            foreach (GameCard card in rowColCards)
            {
                CatCardCatData catData = card.CatData;

                if (catData == null)
                {
                    priority += noPriority;
                    continue;
                }

                if (catData.hasEffect)
                {
                    priority += noPriority;
                } 
                else 
                {
                    // Scores below 3, including 0, fall to the else branch and get medPriority.
                    if (catData.fedScore >= 3)
                        priority += lowPriority;
                    else
                        priority += medPriority;
                }
            }

            return priority;
        }
    }
}

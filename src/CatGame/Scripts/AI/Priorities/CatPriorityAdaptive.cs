/*
 * Sums a grade for each card in a candidate row or column, judged against the food already in the
 * player's cattery. Cards with no cat data add noPriority. A cat worth at least two points per
 * food, or one with an effect, first gets a feeding check that also counts food sitting on
 * lower-scoring owned cats. When the player already has too many unfed or donor cats, that check
 * sets the card's grade. Every other cat falls through to a fixed grade set by effect, catnip and
 * points per food.
 */
using System;
using System.Linq;
using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
    public class CatPriorityAdaptive : ScaledWeightedPriority
    {
        public CatPriorityAdaptive(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
        {
        }

        public CatPriorityAdaptive(float multiplier) : base(multiplier)
        {
        }
        
        public override float GetBaseWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
        {
            // The unfed tolerance is 6 while five or more turns remain and 3 after that, so the
            // feeding check takes over sooner late in the game.
            int maxUnfedPriority = (GetTurnsRemaining(gameState) >= 5) ? 6 : 3;
            GameCattery ownedCattery = GetPlayerCattery(gameState, playerIndex);
            int priority = 0;

            // Generate food counter
            int[] foodCounters = new int[4];
            ownedCattery.foodCounters.CopyTo(foodCounters, 0);
            // This value is read once and never reset. Wild food spent on one row cat's shortfall
            // is therefore gone for later cards in the same row.
            int wildFoodCount = ownedCattery.GetFoodCount(CatCardFoodData.FoodType.wild);
            
            // Generate priority for each card
            foreach (GameCard card in rowColCards)
            {
                CatCardCatData catData = card.CatData;

                if (catData == null)
                {
                    priority += noPriority;
                    continue;
                }
                else
                {
                    // Integer division: fedScore 5 over 3 required food gives 1, so without an
                    // effect this cat skips the feeding check.
                    int scorePerFood = catData.fedScore / catData.GetTotalFoodRequirementCount();
                    if (scorePerFood >= 2 || catData.hasEffect)
                    {
                        bool fullyFed = true;
                        int foodMissing = 0;
                        int unfedPriority = 0;
                        int[] cardFoodCounters = (int[])foodCounters.Clone();
                        foreach (GameCatteryCard ownedCat in ownedCattery.Cats)
                        {
                            if (!ownedCat.CatData.hasEffect)
                            { 
                                if (ownedCat.CatData.fedScore < catData.fedScore || catData.hasEffect)
                                {
                                    for (int i = 0; i < ownedCattery.foodCounters.Length; i++)
                                    {
                                        // Food on lower-scoring owned cats counts toward the new
                                        // cat; each row card starts again from the cattery's food.
                                        cardFoodCounters[i] += ownedCat.GetFoodCount((CatCardFoodData.FoodType)i);
                                    }
                                    
                                    // A fed donor is counted here and an unfed one is counted
                                    // below, so each donor adds exactly one.
                                    if (ownedCat.IsFed())
                                    {
                                        unfedPriority += 1;
                                    }
                                }
                            }
                            
                            if (!ownedCat.IsFed())
                            {
                                unfedPriority += 1;
                            } 
                        }

                        // Only the first three food types are compared with the requirement; wild
                        // food enters only through wildFoodCount.
                        for (int i = 0; i < 3; i++)
                        {
                            int difference = catData.GetFoodRequirement((CatCardFoodData.FoodType)i) - cardFoodCounters[i];
                            
                            // Example: needing 3 with 1 on hand and 1 wild left gives difference
                            // 2, which exceeds the wild food. The cat is then not fully fed,
                            // foodMissing grows by the whole 2 and wild drops to 0.
                            if (difference - wildFoodCount > 0)
                            {
                                fullyFed = false;
                                foodMissing += difference;
                                wildFoodCount = Mathf.Max(0, wildFoodCount - difference);
                            }
                            else if (difference > 0)
                            {
                                // Here wild food covers the whole shortfall, so it is spent and
                                // the cat can still count as fully fed.
                                wildFoodCount = Mathf.Max(0, wildFoodCount - difference);
                            }
                        }

                        // Over the tolerance the feeding check sets the grade, and continue skips
                        // the fixed grades below.
                        if (unfedPriority >= maxUnfedPriority)
                        {
                            if (fullyFed)
                            {
                                // Example: unfedPriority 4 against a tolerance of 3 gives
                                // medPriority minus 1.
                                priority += medPriority - (unfedPriority - maxUnfedPriority);
                            } 
                            else if (scorePerFood < 2)
                            {
                                priority -= medPriority;
                            } 
                            else
                            {
                                priority -= foodMissing;
                            }
                            
                            continue;
                        }
                    } 

                    // Effect cats, and every cat while the player holds three or more catnip, get
                    // the top grade.
                    if (catData.hasEffect || ownedCattery.GetItemCount(CatCardItemData.ItemType.catnip) >= 3)
                    {
                        priority += highPriority;
                    }
                    else if (scorePerFood >= 2)
                    {
                        priority += medPriority;
                    } 
                    else
                    {
                        priority += lowPriority;
                    }
                }
            }

            return priority;
        }
    }
}

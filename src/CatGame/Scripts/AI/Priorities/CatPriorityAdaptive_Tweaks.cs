/*
 * Grades each cat card in a candidate row or column with a detailed feeding estimate. Food cards
 * in the same row are first added to the cattery's food, and catnip raises a cat's effective
 * score. Food held by lower-scoring owned cats is treated as movable. The unmet needs of owned
 * cats are summed per food type into a pressure value. Cats with too large a shortfall, or too
 * many unfed and donor cats, are penalised by how few turns remain; the rest earn medPriority plus
 * their points per food.
 */
using System;
using System.Linq;
using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.AI.Priorities
{
    public class CatPriorityAdaptive_Tweaks : ScaledWeightedPriority
    {
        public CatPriorityAdaptive_Tweaks(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
        {
        }

        public CatPriorityAdaptive_Tweaks(float multiplier) : base(multiplier)
        {
        }
        
        public override float GetBaseWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
        {
            // Once four or fewer turns remain, the unfed tolerance drops from 4 to 2 and the
            // total-shortfall tolerance from 6 to 3. The single-type limit stays at 3.
            int maxUnfedPriority = (GetTurnsRemaining(gameState) > 4) ? 4 : 2;
            int maxFoodMissingPriority = 3;
            int maxCumulativeFoodMissingPriority = (GetTurnsRemaining(gameState) > 4) ? 6 : 3;

            GameCattery ownedCattery = GetPlayerCattery(gameState, playerIndex);
            int priority = 0;

            int unfedPriority = 0;

            // Generate food counter
            int[] foodCounters = new int[4];
            ownedCattery.foodCounters.CopyTo(foodCounters, 0);

            int[] foodMissingPriority = new int[4];
            int wildFoodCount = ownedCattery.GetFoodCount(CatCardFoodData.FoodType.wild);
            
            // Add cards in deck
            foreach (GameCard card in rowColCards)
            {
                // Food cards in the candidate row count as available before any cat is judged, so
                // food in the same row can cover a row cat's needs.
                CatCardFoodData foodData = card.Data.GetComponent<CatCardFoodData>();
                if (foodData != null) {
                    foodCounters[(int)foodData.Type] += foodData.Amount;
                }
            }
            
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
                    int cardFedScore = catData.fedScore;
                    int catnipCount = ownedCattery.GetItemCount(CatCardItemData.ItemType.catnip);
                    
                    // Catnip raises only this local score: 2 or 3 catnip add 1 and 4 or more add
                    // 2. A fedScore 1 cat with two catnip therefore scores 2 and is not dropped
                    // below.
                    if (catnipCount >= 2 && catnipCount <= 3)
                    {
                        cardFedScore++;
                    }
                    else if (catnipCount >= 4)
                    {
                        cardFedScore += 2;
                    }

                    // A cat whose adjusted score is exactly 1 adds noPriority and skips every
                    // feeding check.
                    if (cardFedScore == 1)
                    {
                        priority += noPriority;
                        continue;
                    }
                    
                    // These are reset for each row card, so the food and shortfalls of owned cats
                    // count once per row card; the row's food and the wild food stay shared.
                    unfedPriority = 0;
                    int[] cardFoodCounters = (int[])foodCounters.Clone();
                    foodMissingPriority = new int[4];
                    foreach (GameCatteryCard ownedCat in ownedCattery.Cats)
                    {
                        // Owned cats fed by a food total rather than by food types are skipped.
                        if (ownedCat.CatData.fedRequirement > -1)
                        {
                            continue;
                        }
                        
                        // Calculate food missing priority and cumulative missing priority
                        bool hasFedPriorityMove = false;
                        for (int i = 0; i < ownedCattery.foodCounters.Length; i++)
                        {
                            CatCardFoodData.FoodType type = (CatCardFoodData.FoodType)i;
                            if (!ownedCat.CatData.hasEffect)
                            { 
                                if (ownedCat.CatData.fedScore < catData.fedScore || catData.hasEffect)
                                {
                                    // Together with the shortfall added after this block, a donor
                                    // contributes its full requirement for the type: its count
                                    // plus requirement minus count.
                                    cardFoodCounters[i] += ownedCat.GetFoodCount(type);
                                    foodMissingPriority[i] += ownedCat.GetFoodCount(type);
                                    hasFedPriorityMove = true;
                                }
                            }

                            // Every counted owned cat adds its outstanding need per type. Example:
                            // needing 2 fish and holding 1 adds 1 to fish.
                            foodMissingPriority[i] += ownedCat.GetFoodRequirement(type) - ownedCat.GetFoodCount(type);
                        }

                        // This counts unfed owned cats plus fed cats that would donate food.
                        if (!ownedCat.IsFed() || (ownedCat.IsFed() && hasFedPriorityMove))
                        {
                            unfedPriority++;
                        }
                    }

                    int[] cardFoodMissingPriority = new int[4];

                    // Only the first three food types are checked, so index 3 in
                    // cardFoodMissingPriority stays zero.
                    for (int catFoodType = 0; catFoodType < 3; catFoodType++)
                    {
                        // Types the row cat does not need are skipped, so owned-cat pressure in
                        // those types never counts against it.
                        if (catData.GetFoodRequirement((CatCardFoodData.FoodType)catFoodType) == 0)
                        {
                            continue;
                        }

                        int difference = catData.GetFoodRequirement((CatCardFoodData.FoodType)catFoodType) - cardFoodCounters[catFoodType];
                        
                        // Example: needing 2 with 0 on hand, 1 wild left and owned-cat pressure 1
                        // in that type gives difference 2, which is above the wild food. Missing
                        // becomes 2 + 1 = 3 and wild falls to 0.
                        if (difference - wildFoodCount > 0)
                        {
                            cardFoodMissingPriority[catFoodType] += difference + foodMissingPriority[catFoodType];
                            wildFoodCount = Mathf.Max(0, wildFoodCount - difference);
                        }
                        else if (difference > 0)
                        {
                            // just add food for other cats, don't add to card missing food priority
                            wildFoodCount = Mathf.Max(0, wildFoodCount - difference);
                        }
                    }

                    // Too many unfed or donor cats set the grade only once three or fewer turns
                    // remain; earlier, this case falls through to the shortfall checks.
                    if (unfedPriority > maxUnfedPriority && GetTurnsRemaining(gameState) <= 3)
                    {
                        priority -= highPriority;
                    }
                    else if ((cardFoodMissingPriority.Sum() > maxCumulativeFoodMissingPriority || cardFoodMissingPriority.Max() > maxFoodMissingPriority))
                    {
                        // The turn-based penalty and the score-based adjustment below both apply.
                        // With one turn left, score 3 and few unfed cats, the net is -(high+1) +
                        // high = -1.
                        if (GetTurnsRemaining(gameState) <= 1)
                        {
                            priority -= highPriority + 1;
                        }
                        else if (GetTurnsRemaining(gameState) <= 3)
                        {
                            priority -= cardFoodMissingPriority.Sum();
                        }

                        if (cardFedScore < 2)
                        {
                            priority -= highPriority;
                        }
                        else if (unfedPriority < maxUnfedPriority)
                        {
                            priority += highPriority;
                        }
                        else
                        {
                            // The penalty is the total shortfall, capped at highPriority.
                            priority -= Mathf.Min(cardFoodMissingPriority.Sum(), highPriority);
                        }
                    }
                    else
                    {
                        // Integer points per food are taken from the printed fedScore, not the
                        // catnip-adjusted one; 4 points over 2 food gives stakes 2.
                        int stakes = catData.fedScore / catData.GetTotalFoodRequirementCount();

                        // This test also uses the unadjusted fedScore, so catnip alone cannot lift
                        // a score-1 cat into this grade.
                        if (catData.hasEffect || catData.fedScore >= 2)
                        {
                            priority += medPriority + stakes;
                        }
                        else
                        {
                            priority += noPriority;
                        }
                    }
                }
            }

            return priority;
        }
    }
}

/*
 * Provides per-cat feeding strategies that replace the AI's default food assignment for particular
 * cats. CatGameAI.DistributeFood calls FeedCat on the delegate stored under a cat's id in its
 * _feedingDelegates map, and skips its own food check and fill loop for that cat. Each strategy
 * reads food counts from the shared GameCattery and moves food with AssignFood and ReclaimFood.
 * What a strategy can take therefore depends on which cats were fed before it in the sorted order.
 */
using UnityEngine;
using System;
using System.Linq;
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Helpers;
using CatGame.Scripts.Logic.Actions;
using CatGame.Scripts.AI.Priorities;

namespace CatGame.Scripts.AI
{
    /// <summary>
    /// Contract for a single-cat strategy: it receives the cat and its cattery, assigns food from
    /// that cattery's pool directly and returns nothing.
    /// </summary>
    public abstract class CatFeedingDelegate
    {
        public abstract void FeedCat(GameCatteryCard cat, GameCattery cattery);
    }

    public class CowFeedingDelegate : CatFeedingDelegate
    {
        /// <summary>
        /// Empties the whole pool into the cow. Partial food on other cats is pulled back first, so
        /// the second loop, which reads the pool counts, includes it.
        /// </summary>
        public override void FeedCat(GameCatteryCard cow, GameCattery cattery)
        {
            // Reclaim partially fed food
            foreach (GameCatteryCard otherCat in cattery.Cats)
            {
                if(otherCat == cow) continue;
                
                // Only cats that are not fed yet but hold some food lose it; fully fed cats keep
                // theirs and empty cats are skipped.
                if(!otherCat.IsFed() && otherCat.GetAllFoodCounts().Sum() > 0)
                {
                    UnityEngine.Debug.Log($"[AI] Moving partial fed food from {otherCat.Data.Id.Id} to Cow.");
                    for (int  i = 0; i < 4; i++)
                    {
                        CatCardFoodData.FoodType foodType = (CatCardFoodData.FoodType) i;
                        int amount = otherCat.GetFoodCount(foodType);
                        cattery.ReclaimFood(otherCat, foodType, amount);
                    }
                }
            }

            //Feed cow w everything we have left

            for (int i = 0; i < 4; i++)
            {
                CatCardFoodData.FoodType foodType = (CatCardFoodData.FoodType) i;
                int amount = cattery.GetFoodCount(foodType);
                UnityEngine.Debug.Log($"[AI] Feeding cow {amount} {foodType}");
                for (int  j = 0; j < amount; j++)
                {
                    cattery.AssignFood(cow, foodType);
                }
            }
        }
    }



    public class TruffleFeedingDelegate : CatFeedingDelegate
    {
        /// <summary>
        /// Chooses one of the first three food types by how many already-fed other cats require it,
        /// then gives Truffle the whole pool of that type. Example: fed cats needing {type0, type1}
        /// and {type1} give counts [1, 2, 0]; if the pool holds type1 food, all of it goes to
        /// Truffle.
        /// </summary>
        public override void FeedCat(GameCatteryCard truffle, GameCattery cattery)
        {
            int[] modifiedRequirement = new int[3];

            foreach(GameCatteryCard cat in cattery.Cats)
            {
                if(cat == truffle) continue;
                if(!cat.IsFed()) continue;

                for (int i = 0; i < 3; i++)
                {
                    if(cat.GetFoodRequirement((CatCardFoodData.FoodType) i) > 0)
                        modifiedRequirement[i]++;
                }                                
            }

            for (int i = 0; i < 3; i++)
            {
                CatCardFoodData.FoodType foodType = (CatCardFoodData.FoodType) i;
                // Types with nothing left in the pool are zeroed so they cannot win the choice
                // below.
                if(cattery.GetFoodCount(foodType) < 1) modifiedRequirement[i] = 0;
            }

            // IndexOf returns the first index holding the maximum, so ties go to the lower type
            // index, and when every count is zero this picks type 0.
            CatCardFoodData.FoodType foodToGive = (CatCardFoodData.FoodType) Array.IndexOf(modifiedRequirement, modifiedRequirement.Max());

            UnityEngine.Debug.Log($"[AI] Feeding Truffle {foodToGive}");
            int amount = cattery.GetFoodCount(foodToGive);
            for (int i = 0; i < amount; i++)
            {
                cattery.AssignFood(truffle, foodToGive);
            }
        }
    }

    public class WaffleFeedingDelegate : CatFeedingDelegate
    {
        public override void FeedCat(GameCatteryCard waffle, GameCattery cattery)
        {
            int[] foodCounters = cattery.foodCounters;

            // Picks the type with the largest count in the cattery's foodCounters, with ties going
            // to the lowest index. All of that type goes to Waffle, then all remaining wild food
            // as well.
            CatCardFoodData.FoodType foodToGive = (CatCardFoodData.FoodType) Array.IndexOf(foodCounters, foodCounters.Max());

            UnityEngine.Debug.Log($"[AI] Feeding Waffle {foodToGive}");
            int amount = cattery.GetFoodCount(foodToGive);
            for (int i = 0; i < amount; i++)
            {
                cattery.AssignFood(waffle, foodToGive);
            }
            
            amount = cattery.GetFoodCount(CatCardFoodData.FoodType.wild);
            for (int i = 0; i < amount; i++)
            {
                cattery.AssignFood(waffle, CatCardFoodData.FoodType.wild);
            }
        }
    }
    
}

/*
 * An adaptive AI player with lower deny scaling, no blocking, and the Tweaks versions of the food
 * and cat priorities. Its turn and cat ordering match the adaptive AI. The difference lies in
 * SelectStray, which logs each weight and lowers a stray's weight by one when the cattery already
 * has too many unfed cats or too little food. It declines every stray whose best weight is below
 * 0.3 by returning -1.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CatGame.Scripts.AI.CatComparers;
using CatGame.Scripts.AI.Priorities;
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.AI
{
    public class AdaptiveAI_Tweaks : CatGameAI {
        /// <summary>
        /// Same stray weight table as the adaptive AI, shared with LostCatPriorityAdaptive_Tweaks;
        /// ids absent here score 0.
        /// </summary>
        Dictionary<string, StrayWeight> strayWeights = new Dictionary<string, StrayWeight>
        {
            { "Cow", new StandardStrayWeight(2) },
            { "Hemingway", new StandardStrayWeight(0.9f) },
            { "Truffle", new StandardStrayWeight(1.8f) },
            { "Waffle", new StandardStrayWeight(1.8f) },
            { "Moonbeam", new StandardStrayWeight(1.4f) },
            { "Sweetheart", new StandardStrayWeight(0.8f) },
            { "LeVarPurrton", new LeVarPurrtonStrayWeight(0.8f) },
            { "Macak", new MacakStrayWeight(1.4f) },
            { "Antoinette", new CatColourStrayWeight(CatCardCatData.Colour.white, 1f) },
            { "Eliot", new CatColourStrayWeight(CatCardCatData.Colour.black, 1f) },
            { "Florence", new CatColourStrayWeight(CatCardCatData.Colour.orange, 1f) },
            { "Penny", new CardTypeStrayWeight(CatCardData.CardType.toy, 0.8f) },
            { "Zoroaster", new CardTypeStrayWeight(CatCardData.CardType.costume, 0.8f) },
        };

        public AdaptiveAI_Tweaks(CatGameController gameController, GameStateManager gameState, int playerIndex, bool delay = true, bool silent = false) : base(gameController, gameState, playerIndex, delay, silent) {
            // Of these values, only _denyOthers and _denyWeightScaling are read in this file, by
            // the deny-weight logging in SelectStray.
            _denyOthers = true;
            _denyWeightScaling = 0.3f;
            _denyWeightDelta = 0.3f;
            _blockOthers = false;
            _blockOthersMinWeight = 5;

            priorities.AddRange(new WeightedPriority[]
            {
                new FoodForCatsPriorityAdaptive_Tweaks(0.8f, 1f),
                new CatPriorityAdaptive_Tweaks(1.2f, 0.8f),
                new LostCatPriorityAdaptive_Tweaks(0.5f, strayWeights),
                new CatnipPriorityAdaptive(1.2f),
                new ToyPriorityAdaptive(1f),
                new CostumePriorityAdaptive(1.2f),
                new SprayBottlePriorityAdaptive(0.3f),
                new ObtainedCatsModifier(1f)
            });
            denyPriorities.AddRange(new WeightedPriority[]
            {
                new FoodForCatsPriority(0.5f),
                new CatnipPriorityAdaptive(0.2f),
                new ToyPriority(0.6f),
                new CostumePriority(0.8f),
                new ObtainedCatsModifier(1f)
            });

            // Dictionary.Add throws on a duplicate key, so each id can be registered only once per
            // instance.
            _feedingDelegates.Add("Cow", new CowFeedingDelegate());
            _feedingDelegates.Add("Truffle", new TruffleFeedingDelegate());
            _feedingDelegates.Add("Waffle", new WaffleFeedingDelegate());
        }

        /// <summary>
        /// The base turn runs first as a nested coroutine, and a handled forced action ends the
        /// turn. Otherwise a stray and then the best row or column are taken, with food distributed
        /// after each.
        /// </summary>
        public override IEnumerator RunAITurn()
        {
            yield return base.RunAITurn();

            if (ProcessForcedActions())
            {
                yield break;
            }

            TryTakeStray();
            DistributeFood();

            TakeBestRowCol();
            DistributeFood();

            yield return null;
        }

        /// <summary>
        /// Tie-broken ordering: special comparer, then priority-modifier comparer, then higher
        /// fedScore, then cheapest comparer ascending.
        /// </summary>
        protected override List<GameCatteryCard> GetSortedCats() {
            CatComparerCheapestFirst cheapest = new CatComparerCheapestFirst();
            CatComparerSpecialCatsFirst special = new CatComparerSpecialCatsFirst();
            CatComparerPriorityModifiers priorityMod = new CatComparerPriorityModifiers(_cattery);

            return _cattery.Cats.OrderByDescending((GameCatteryCard cat) => cat, special)
                .ThenByDescending((GameCatteryCard cat) => cat, priorityMod)
                .ThenByDescending((GameCatteryCard cat) => cat.CatData.fedScore)
                .ThenBy((GameCatteryCard cat) => cat, cheapest)
                .ToList();
        }

        /// <summary>
        /// Picks the non-empty stray slot with the highest adjusted weight, or returns -1 when the
        /// best weight is under 0.3.
        /// </summary>
        protected override int SelectStray()
        {
            int selectedIdx = 0;
            float selectedWeight = 0;

            GameCard[] strays = _gameState.CurrentState.Current.Strays._row;

            for (int idx = 0; idx < strays.Length; idx++)
            {
                if (strays[idx] == null) continue;

                float weight = 0;

                if (strayWeights.ContainsKey(strays[idx].Data.Id.Id)) {
                    weight = strayWeights[strays[idx].Data.Id.Id].GetWeight(_gameState, _playerIndex);

                    // Do we have enough food for the cats we have right now?
                    int[] foodMissingCats = new int[3];
                    // For each of the three food types the stray requires, foodMissingCats
                    // collects the food the current cats still need. Types the stray does not
                    // require stay at 0 until the stock is subtracted.
                    int unfedCatCount = 0;
                    foreach (GameCatteryCard cat in _cattery.Cats)
                    {
                        if (!cat.IsFed())
                        {
                            unfedCatCount++;
                        }
                        // A stray with no requirements adds only to the unfed count and leaves
                        // every missing total at 0.
                        if (strays[idx].CatData.hasNoRequirements) continue;
                        for (int i = 0; i < 3; i++) {
                            CatCardFoodData.FoodType type = (CatCardFoodData.FoodType)i;
                            if (strays[idx].GetFoodRequirement(type) <= 0) continue;
                            foodMissingCats[i] += cat.GetFoodRequirement(type) - cat.GetFoodCount(type);
                        }
                    }
                    // Stock is subtracted for all three types, so a type the stray does not need
                    // adds minus its stock to the sum. For example, needs of 4 and 3 on two
                    // required types with stocks 1, 0 and 2 give 3 + 3 - 2 = 4, which is below the
                    // threshold.
                    int[] foodCounts = new int[4];
                    _cattery.foodCounters.CopyTo(foodCounts, 0);
                    for (int i = 0; i < 3; i++)
                    {
                        foodMissingCats[i] -= foodCounts[i];
                    }
                    // More than three unfed cats, or a net shortfall above 5, costs one point. A
                    // weight of 1.2 then drops to 0.2, which falls under the 0.3 cut-off.
                    if (unfedCatCount > 3 || foodMissingCats.Sum() > 5)
                    {
                        weight--;
                    }
                    Debug.Log($"[AI] Stray {idx} weight: {weight}");

                    if (_denyOthers)
                    {
                        float denyWeightTotal = 0;
                        for (int i = 0; i < _gameState.CurrentState.Persistent.PlayerCount; i++) {
                            if (i == _playerIndex) continue;

                            float denyWeight = strayWeights[strays[idx].Data.Id.Id].GetWeight(_gameState, i) * _denyWeightScaling;
                            if (denyWeight > 0)
                            {
                                denyWeightTotal += denyWeight;
                            }
                        }
                        Debug.Log($"\t Deny weight: {denyWeightTotal}");
                    }
                }

                // A negative weight never passes >= against the starting 0, so a penalised stray
                // below zero can't be picked. Ties favour the later slot.
                if (weight >= selectedWeight)
                {
                    selectedIdx = idx;
                    selectedWeight = weight;
                }
            }

            // Also reached when every slot is empty or unknown, since selectedWeight then stays 0.
            if (selectedWeight < 0.3f)
            {
                return -1;
            }

            return selectedIdx;
        }
    }
}

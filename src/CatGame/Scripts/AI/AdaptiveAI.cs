/*
 * An AI player for the cat card game that scores its choices with weighted priorities. The
 * constructor fills the inherited priority, deny-priority and feeding-delegate collections.
 * RunAITurn then drives one turn through base class helpers, which call back into GetSortedCats
 * and SelectStray. SelectStray ranks the face-up strays using the strayWeights table, and adds
 * what each stray would be worth to every other player, so strays that opponents value rank
 * higher.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CatGame.Scripts.AI.CatComparers;
using CatGame.Scripts.AI.Priorities;
using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.AI
{
    public class AdaptiveAI : CatGameAI
    {
        /// <summary>
        /// Stray weight rules keyed by card id. The same instance is passed to
        /// LostCatPriorityAdaptive_Tweaks, and any stray whose id is absent scores 0 in
        /// SelectStray.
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

        public AdaptiveAI(CatGameController gameController, GameStateManager gameState, int playerIndex, bool delay = true, bool silent = false) : base(gameController, gameState, playerIndex, delay, silent)
        {
            // SelectStray below reads _denyOthers and _denyWeightScaling; the other values are
            // inherited tuning fields.
            _denyOthers = true;
            _denyWeightScaling = 0.6f;
            _denyWeightDelta = 2f;
            _blockOthers = true;
            _blockOthersMinWeight = 11f;
            _minSprayBottleDelta = 2f;

            priorities.AddRange(new WeightedPriority[]
            {
                new FoodForCatsPriorityAdaptive(0.8f, 1f),
                new CatPriorityAdaptive(1.2f, 1f),
                new LostCatPriorityAdaptive_Tweaks(0.6f, strayWeights),
                new CatnipPriorityAdaptive(1.8f),
                new ToyPriorityAdaptive(1.2f),
                new CostumePriorityAdaptive(1f),
                new SprayBottlePriorityAdaptive(0.7f),
                new ObtainedCatsModifier(1.2f)
            });
            denyPriorities.AddRange(new WeightedPriority[]
            {
                new FoodForCatsPriority(0.5f),
                new CatnipPriorityAdaptive(0.5f),
                new ToyPriority(1f),
                new CostumePriority(1f),
                new ObtainedCatsModifier(1f)
            });

            // Dictionary.Add throws on a duplicate key, so each id can be registered only once per
            // instance.
            _feedingDelegates.Add("Cow", new CowFeedingDelegate());
            _feedingDelegates.Add("Truffle", new TruffleFeedingDelegate());
            _feedingDelegates.Add("Waffle", new WaffleFeedingDelegate());
        }

        /// <summary>
        /// Runs the base turn first as a nested coroutine. If a forced action was handled, the turn
        /// ends there. Otherwise it takes a stray and then the best row or column, distributing
        /// food after each step.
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
        /// Orders cats by the special-cat comparer, then by the priority-modifier comparer built
        /// from this cattery, then by higher fedScore, then ascending by the cheapest comparer.
        /// Each later key only breaks ties left by the earlier ones.
        /// </summary>
        protected override List<GameCatteryCard> GetSortedCats()
        {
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
        /// Returns the index of the highest-weighted non-empty stray slot. Because of &gt;=, ties
        /// go to the later slot, and if every slot is empty the result stays 0.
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

                    // Adds each other player's scaled weight and skips non-positive ones. For
                    // example, an own weight of 1.4 with two opponents at 1.0 each gives 1.4 + 0.6
                    // + 0.6 = 2.6.
                    if (_denyOthers)
                    {
                        for (int i = 0; i < _gameState.CurrentState.Persistent.PlayerCount; i++) {
                            if (i == _playerIndex) continue;

                            float denyWeight = strayWeights[strays[idx].Data.Id.Id].GetWeight(_gameState, i) * _denyWeightScaling;
                            if (denyWeight > 0)
                            {
                                weight += denyWeight;
                            }
                        }
                    }
                }

                // Unknown strays weigh 0, so they still replace an earlier 0-weight pick but never
                // beat a positive one.
                if (weight >= selectedWeight)
                {
                    selectedIdx = idx;
                    selectedWeight = weight;
                }
            }

            return selectedIdx;
        }
    }
}

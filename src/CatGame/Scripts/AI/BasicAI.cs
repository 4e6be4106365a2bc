/*
 * The simplest AI player: every priority has weight 1, denying and blocking are off, and only Cow
 * gets a feeding delegate. Its turn and cat ordering follow the same steps as the adaptive AIs,
 * but SelectStray picks a random occupied stray slot instead of weighing the strays.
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
    public class BasicAI : CatGameAI
    {
        public BasicAI(CatGameController gameController, GameStateManager gameState, int playerIndex, bool delay = true, bool silent = false) : base(gameController, gameState, playerIndex, delay, silent)
        {
            _denyOthers = false;
            _blockOthers = false;

            priorities.AddRange(new WeightedPriority[]
            {
                new FoodForCatsPriority(1f),
                new CatPriority(1f),
                new LostCatPriority(1f),
                new CatnipPriority(1f),
                new ToyPriority(1f),
                new CostumePriority(1f),
                new SprayBottlePriority(1f),
                new ObtainedCatsModifier(1f)
            });

            _feedingDelegates.Add("Cow", new CowFeedingDelegate());
        }

        /// <summary>
        /// Runs the base coroutine and stops if forced actions were handled. Otherwise it takes a
        /// stray and then the best row or column, distributing food after each.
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
        /// Same four-key, tie-broken ordering as the adaptive AIs.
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

        protected override int SelectStray()
        {
            // Shuffles slot indices 0 to 2 by sorting on random keys, then returns the first index
            // that holds a card. For example, a shuffled order of 2, 0, 1 with slot 2 empty yields
            // 0.
            List<int> indices = new int[] { 0, 1, 2 }.OrderBy((int val) => UnityEngine.Random.value).ToList();
            return indices[indices.FindIndex((int idx) => _gameState.CurrentState.Current.Strays._row[idx] != null)];
        }
    }
}

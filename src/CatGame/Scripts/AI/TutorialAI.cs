/*
 * An AI player for the tutorial: catnip has weight 0, most other priorities are damped, and its
 * choices are partly random. GetSortedCats shuffles the cattery coarsely and drops the first 30%
 * of cats from the returned list. SelectStray picks a random occupied stray slot, so play varies
 * from game to game.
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
    public class TutorialAI : CatGameAI
    {
        public TutorialAI(CatGameController gameController, GameStateManager gameState, int playerIndex, bool delay = true, bool silent = false) : base(gameController, gameState, playerIndex, delay, silent)
        {
            _denyOthers = true;
            // _denyWeightScaling is negative here; this class's own SelectStray does not read it.
            _denyWeightScaling = -1;
            _denyWeightDelta = 10;
            _blockOthers = false;

            priorities.AddRange(new WeightedPriority[]
            {
                new FoodForCatsPriority(1f),
                new CatPriorityTutorial(1f),
                new LostCatPriority(0.6f),
                new CatnipPriority(0f),
                new ToyPriority(0.6f),
                new CostumePriority(0.8f),
                new SprayBottlePriority(0.5f),
                new ObtainedCatsModifier(0.5f)
            });

            denyPriorities.AddRange(new WeightedPriority[]
            {
                new FoodForCatsPriority(1f),
                new CatnipPriorityAdaptive(1f),
                new ToyPriority(1f),
                new CostumePriority(1f),
                new ObtainedCatsModifier(1f)
            });

            _feedingDelegates.Add("Cow", new CowFeedingDelegate());
            _feedingDelegates.Add("Truffle", new TruffleFeedingDelegate());
            _feedingDelegates.Add("Waffle", new WaffleFeedingDelegate());
        }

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

        protected override List<GameCatteryCard> GetSortedCats()
        {
            // OrderBy on a random bool puts cats that draw false first. The result is a coarse
            // shuffle, and the stable sort keeps the original order within each group.
            List<GameCatteryCard> result = _cattery.Cats.OrderBy((GameCatteryCard card) => UnityEngine.Random.value > 0.5f).ToList();

            // Removes the first 30%, rounded down: 5 cats lose 1 (1.5 truncated) and 3 cats lose
            // none (0.9 truncated).
            result.RemoveRange(0, (int)(result.Count * 0.3f));

            return result;
        }

        protected override int SelectStray()
        {
            // Picks a random occupied slot in the same way as BasicAI.
            List<int> indices = new int[] { 0, 1, 2 }.OrderBy((int val) => UnityEngine.Random.value).ToList();
            return indices[indices.FindIndex((int idx) => _gameState.CurrentState.Current.Strays._row[idx] != null)];
        }
    }
}

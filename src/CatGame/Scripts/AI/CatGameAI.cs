/*
 * Drives computer players: a purely random row/column picker, and an abstract weighted AI that
 * subclasses extend with their own cat ordering and stray choice. The weighted AI scores each of
 * the three rows and three columns by summing its priorities over the cards in that line. When
 * enabled, it adds deny weights computed from the other players' view, then queues SelectRowCol
 * and possibly WaterSpray actions on the game controller. At game end it reclaims all food in its
 * cattery and redistributes it in the order from GetSortedCats, handing some cats to feeding
 * delegates. Actions are only queued while queueActions is true.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;
using CatGame.Scripts.Logic.Helpers;
using CatGame.Scripts.AI.Priorities;

namespace CatGame.Scripts.AI
{
    public class RandomAI
    {
        /// <summary>
        /// Coroutine: waits a random 0.4 to 1.0 seconds, then retries random picks one frame at a
        /// time until a pick is not blocked by the cat token. Range(0, 3) yields index 0, 1 or 2,
        /// and Range(0, 10) &gt; 4 holds for 5 of 10 values, so rows and columns are equally
        /// likely.
        /// </summary>
        public static IEnumerator RunAITurn(GameStateManager gameState)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.4f, 1.0f));

            int colRowIdx;
            GameGrid.ColRow colRow;
            bool candidateSelectionBlocked;

            do
            {
                colRowIdx = UnityEngine.Random.Range(0, 3);
                colRow = UnityEngine.Random.Range(0, 10) > 4 ? GameGrid.ColRow.Row : GameGrid.ColRow.Col;
                yield return null;

                candidateSelectionBlocked = GridHelpers.BlockedByCatToken(gameState.CurrentState, colRow, new GameGrid.GridCoord(colRowIdx, colRowIdx));
            } while (candidateSelectionBlocked);

            // The grid coordinate uses the chosen index on both axes; TakeBestRowCol builds its
            // selection the same way.
            gameState.EnqueueAction(new SelectRowCol(new GameGrid.GridCoord(colRowIdx, colRowIdx), colRow));

            yield return null;
        }
    }

    public abstract class CatGameAI
    {
        public bool silent;

        protected CatGameController _gameController;
        protected GameStateManager _gameState;
        protected int _playerIndex;

        /// <summary>
        /// priorities score a line for this player; denyPriorities score it for each other player
        /// and are only read when _denyOthers is set.
        /// </summary>
        public List<WeightedPriority> priorities = new List<WeightedPriority>();
        public List<WeightedPriority> denyPriorities = new List<WeightedPriority>();

        protected GameCattery _cattery;
        /// <summary>
        /// Keyed by card id (Data.Id.Id); a cat with an entry is fed by its delegate instead of the
        /// default fill loop in DistributeFood.
        /// </summary>
        protected Dictionary<string, CatFeedingDelegate> _feedingDelegates = new Dictionary<string, CatFeedingDelegate>();
        protected Queue<GameAction> _forcedActions = new Queue<GameAction>();

        public bool delay = true;
        protected bool queueActions = true;
        protected bool distributeFood = true;

        /// <summary>
        /// Deny weights are scaled by 0.5 and only applied to lines within 0.2 of the best base
        /// weight. A spray bottle is used on a blocked best line when its weight is at least 6 or
        /// it leads the next line by 2. The second line is blocked for others when its weight is at
        /// least 5.
        /// </summary>
        protected float _denyWeightScaling = 0.5f;
        protected float _denyWeightDelta = 0.2f;
        protected float _minSprayBottleWeight = 6;
        protected float _minSprayBottleDelta = 2f;
        protected float _blockOthersMinWeight = 5;

        protected bool _denyOthers = false;
        protected bool _blockOthers = false;

        public CatGameAI(CatGameController gameController, GameStateManager gameState, int playerIndex, bool delay = true, bool silent = false)
        {
            _gameController = gameController;
            _gameState = gameState;
            _playerIndex = playerIndex;
            this.delay = delay;
            this.silent = silent;
            _cattery = gameState.CurrentState.Current.Players[playerIndex].Cattery;
        }

        public void AddForcedAction(GameAction action)
        {
            _forcedActions.Enqueue(action);
        }

        /// <summary>
        /// Drains every queued forced action into the game controller in FIFO order, returning true
        /// if there were any and false for an empty queue. It does not check queueActions, so
        /// forced actions are sent even in advisor mode.
        /// </summary>
        protected bool ProcessForcedActions()
        {
            if(_forcedActions.Count > 0)
            {
                while(_forcedActions.Count > 0)
                {
                    UnityEngine.Debug.Log($"[AI] Playing forced move: {_forcedActions.Peek()}");
                    _gameController.QueueAction(_forcedActions.Dequeue());
                }

                return true;
            }

            return false;
        }

        public void SetAdvisorMode(bool advisorEnabled)
        {
            // Advisor mode turns queueActions off, so TryTakeStray, TakeBestRowCol and
            // PlaceCatToken still compute and log but queue nothing.
            queueActions = !advisorEnabled;
        }

        /// <summary>
        /// The base turn only logs and, when delay is set, waits a random 0.5 to 0.8 seconds.
        /// </summary>
        public virtual IEnumerator RunAITurn()
        {
            UnityEngine.Debug.Log($"\n === [AI {_playerIndex}] ({GetType()}):");

            if (delay)
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.5F, 0.8F));
        }

        /// <summary>
        /// Food is redistributed before the score is logged, so the logged score reflects the final
        /// feeding.
        /// </summary>
        public virtual IEnumerator RunAIEndGame()
        {
            DistributeFood();
            UnityEngine.Debug.Log($"[AI] ({_playerIndex}) Final score: {Scoring.CalcScore(_gameState.CurrentState, _playerIndex)}");
            yield return null;
        }


        /// <summary>
        /// One candidate line: baseWeight is the sum of this player's priorities and denyWeight the
        /// scaled opponent sum. weight is the value used for the final ranking and starts equal to
        /// baseWeight.
        /// </summary>
        public class ColRowWeight
        {
            public GameGrid.ColRow colRow;
            public int colRowIdx;
            public float weight;
            public float baseWeight;
            public float denyWeight;

            public override string ToString()
            {
                return $"{colRow.ToString()}[{colRowIdx}]: {weight} (base: {baseWeight}, deny: {denyWeight})";
            }
        }

        /// <summary>
        /// Scores the cards in one row or column. The deny weight is stored separately and not
        /// added to weight here; TakeBestRowCol decides whether to add it.
        /// </summary>
        protected ColRowWeight GetWeight(GameGrid.ColRow colRow, int colRowIdx)
        {
            GameCard[] cards = _gameState.CurrentState.Current.Grid.GetCards(colRow, colRowIdx);

            ColRowWeight result = new ColRowWeight
            {
                colRow = colRow,
                colRowIdx = colRowIdx
            };

            if(!silent) UnityEngine.Debug.Log($"[AI] Weight breakdown for {colRow.ToString()}[{colRowIdx}]:");

            foreach (WeightedPriority priority in priorities)
            {
                float weight = priority.GetWeight(_gameState, cards, _playerIndex);
                result.baseWeight += weight;
                if(!silent) UnityEngine.Debug.Log($"\t {priority.ToString()}: {weight}");
            }

            if(!silent) UnityEngine.Debug.Log("\n\t Base Weight:  " + result);

            if (_denyOthers)
            {
                float denyWeight = 0;

                foreach (WeightedPriority priority in denyPriorities)
                {
                    float candidateWeight = 0;
                    for (int i = 0; i < _gameState.CurrentState.Persistent.PlayerCount; i++)
                    {
                        if (i == _playerIndex) continue;

                        // Each opponent's weight is scaled, and with a positive scaling only
                        // positive results count. Example: opponent weights 4 and -3 at scaling
                        // 0.5 add 2 and skip -1.5. A negative scaling keeps every value.
                        candidateWeight = priority.GetWeight(_gameState, cards, i) * _denyWeightScaling;

                        if(candidateWeight > 0 || _denyWeightScaling < 0) // if we'd kick pref to stop other player from going there, no denial
                            denyWeight += candidateWeight;
                    }
                    // The logged value is the last opponent's candidate only, not the running sum.
                    if(!silent) UnityEngine.Debug.Log($"\t DENYING {priority.ToString()}: {candidateWeight}");
                }

                result.denyWeight = denyWeight;

                if(!silent) UnityEngine.Debug.Log($"\t Deny weight: {denyWeight}");
            }

            result.weight = result.baseWeight;

            return result;
        }

        protected abstract List<GameCatteryCard> GetSortedCats();
        protected abstract int SelectStray();

        protected void TryTakeStray()
        {
            if (_cattery.GetItemCount(CatCardItemData.ItemType.lostCat) >= 2 && !_gameState.CurrentState.Current.Strays.Empty)
            {
                var index = SelectStray();
                if(index < 0) return;

                if(!silent) UnityEngine.Debug.Log($"[AI] Selecting stray {index}");
                if (queueActions)
                    _gameController.QueueAction(new SelectStrayCat(index));
            }
        }

        /// <summary>
        /// Ranks all six lines, optionally queues a WaterSpray, then queues the selection.
        /// </summary>
        protected void TakeBestRowCol()
        {
            List<ColRowWeight> results = new List<ColRowWeight>();

            // get base & deny weights
            for (int i = 0; i < 3; i++)
            {
                results.Add(GetWeight(GameGrid.ColRow.Col, i));
                results.Add(GetWeight(GameGrid.ColRow.Row, i));
            }


            results = results.OrderByDescending(x => x.baseWeight).ToList();

            if(!silent)
                foreach (ColRowWeight r in results)
                {
                    UnityEngine.Debug.Log($"[AI] Base weighting for {r}");
                }

            bool denied = false;

            // Deny weight only breaks near-ties. Every line whose base weight is within
            // _denyWeightDelta of the best gets base plus deny, and so does the best line; the
            // others keep weight equal to base. Example: bases 5.0, 4.9 and 3.0 give deltas 0.1
            // and 2.0, so only the first two get deny weight before re-sorting.
            for (int i = 1; i < results.Count; i++)
            {
                float weightDelta = results[0].baseWeight - results[i].baseWeight;
                if (weightDelta <= _denyWeightDelta)  // First candidate is the only refused candidate
                {
                    results[i].weight = results[i].baseWeight + results[i].denyWeight;
                    denied = true;
                }
            }

            if (denied)  // if all candidates are refused no need to recompute
            {
                // Add Refused weights to first candidate
                results[0].weight = results[0].baseWeight + results[0].denyWeight;
                // Re-sorting by weight can move a line that was second by base weight to the top.
                results = results.OrderByDescending(x => x.weight).ToList();
                if(!silent)
                {
                    UnityEngine.Debug.Log("\n ");
                    foreach (ColRowWeight r in results)
                    {
                        UnityEngine.Debug.Log($"[AI] Weighting for {r}");
                    }
                }
            }


            ColRowWeight targeting = results[0];

            bool hasSpray = _cattery.GetItemCount(CatCardItemData.ItemType.sprayBottle) > 0;
            // Blocking is tested on results[0], which after any re-sort is the top line by weight.
            bool blocked = GridHelpers.BlockedByCatToken(_gameState.CurrentState, results[0].colRow, new GameGrid.GridCoord(results[0].colRowIdx, results[0].colRowIdx));
            if(blocked) // check if current best is blocked
            {
                // With a spray bottle and either a weight of at least 6 or a lead of at least 2
                // over the next line, targeting stays on the top line and a WaterSpray is queued.
                // Otherwise the AI takes the second-ranked line.
                if(hasSpray && (targeting.weight >= _minSprayBottleWeight ||
                                    targeting.weight - results[1].weight >= _minSprayBottleDelta))
                {
                    UnityEngine.Debug.Log($"[AI] Using spray bottle");
                    if (queueActions)
                        _gameController.QueueAction(new WaterSpray(results[1].colRow, results[1].colRowIdx));
                }
                else // if not target 2nd best
                    targeting = results[1];
            }
            else if(_blockOthers && hasSpray)
            {
                // When the top line is free, the AI may spend a spray on the second-ranked line to
                // keep others off it. This needs the blocker not already there, a weight of at
                // least 5 and a lead of at least 2 over the third line. Example: weights 7, 6 and
                // 3.5 pass with a lead of 2.5, so line two is sprayed.
                ColRowWeight altTargeting = results[1];
                CatBlocker currentBlocker = _gameState.CurrentState.Current.Blocker;
                bool alreadyBlocked = (altTargeting.colRow == currentBlocker.ColRow &&
                                        altTargeting.colRowIdx == currentBlocker.ColRowIndex);

                if (!alreadyBlocked && altTargeting.weight >= _blockOthersMinWeight &&
                                    altTargeting.weight - results[2].weight >= _minSprayBottleDelta)
                {
                    UnityEngine.Debug.Log($"[AI] Blocking 2nd best row with weight {altTargeting.weight}");
                    if (queueActions)
                        _gameController.QueueAction(new WaterSpray(altTargeting.colRow, altTargeting.colRowIdx));
                }
            }

            if (!silent)
                UnityEngine.Debug.Log($"[AI]({_playerIndex}) take: " + targeting);

            // Any WaterSpray queued above goes ahead of this SelectRowCol.
            if (queueActions)
                _gameController.QueueAction(new SelectRowCol(new GameGrid.GridCoord(targeting.colRowIdx, targeting.colRowIdx), targeting.colRow));
        }

        /// <summary>
        /// Places the cat token with a WaterSpray on the highest-weighted line. GetWeight sets
        /// weight equal to baseWeight, so this ranking uses base weights only.
        /// </summary>
        public void PlaceCatToken()
        {
            List<ColRowWeight> results = new List<ColRowWeight>();

            for (int i = 0; i < 3; i++)
            {
                results.Add(GetWeight(GameGrid.ColRow.Col, i));
                results.Add(GetWeight(GameGrid.ColRow.Row, i));
            }

            results = results.OrderByDescending(x => x.weight).ToList();

            if (!silent)
                foreach (ColRowWeight r in results)
                {
                    UnityEngine.Debug.Log($"[AI] Weighting for {r}");
                }

            if (queueActions)
                _gameController.QueueAction(new WaterSpray(results[0].colRow, results[0].colRowIdx));
        }

        /// <summary>
        /// Reclaims every unit of food from every cat first, so feeding below starts from the full
        /// pool and all earlier assignments are discarded.
        /// </summary>
        protected void DistributeFood()
        {
            if (!distributeFood) return;
            // Reclaim previously placed food
            foreach (GameCatteryCard cat in _cattery.Cats)
            {
                for (int i = 0; i < 4; i++)
                {
                    CatCardFoodData.FoodType foodType = (CatCardFoodData.FoodType)i;
                    int amount = cat.GetFoodCount(foodType);
                    _cattery.ReclaimFood(cat, foodType, amount);
                }
            }

            List<GameCatteryCard> sortedCats = GetSortedCats();

            if (!silent)
                UnityEngine.Debug.Log($"[AI] Feeding order: ");

            int c = 0;
            foreach (GameCatteryCard cat in sortedCats)
            {
                if (!silent) UnityEngine.Debug.Log($"\t{++c} - {cat.Data.Id.Id}");

                // Cats with requirements and no delegate are checked against the first three food
                // types, with wild food covering shortfalls. Each shortfall uses up wilds, so
                // later types see fewer. Example: a need of 2 with 1 in the pool and 2 wilds
                // passes and leaves 1 wild; a next need of 3 with 1 in the pool then fails, since
                // 3 > 1 + 1.
                if (!cat.CatData.hasNoRequirements && !_feedingDelegates.ContainsKey(cat.Data.Id.Id))
                {
                    // check there's enough food to feed the cat
                    bool canFeed = true;
                    int wilds = _cattery.GetFoodCount(CatCardFoodData.FoodType.wild);
                    for (int i = 0; i < 3; i++)
                    {
                        if (cat.GetFoodRequirement((CatCardFoodData.FoodType)i) > _cattery.GetFoodCount((CatCardFoodData.FoodType)i) + wilds)
                        {
                            canFeed = false;
                            break;
                        }
                        else
                        {
                            int diff = cat.GetFoodRequirement((CatCardFoodData.FoodType)i) - _cattery.GetFoodCount((CatCardFoodData.FoodType)i);
                            if (diff > 0)
                                wilds = Mathf.Max(0, wilds - diff);
                        }

                    }
                    if (!canFeed)
                    {
                        if (!silent)
                            UnityEngine.Debug.Log($"\t - Not enough food to feed.");
                        // A cat that cannot be fully covered gets no food at all, leaving the pool
                        // for cats later in the order.
                        continue;
                    }
                }

                // Delegated cats skip the check above and are fed entirely by their delegate.
                if (_feedingDelegates.ContainsKey(cat.Data.Id.Id))
                {
                    _feedingDelegates[cat.Data.Id.Id].FeedCat(cat, _cattery);
                    continue;
                }

                // Default fill: for each food type not already full, food is assigned one unit at
                // a time until IsFull reports full or the pool count read before the loop is used
                // up.
                for (int i = 0; i < 4; i++)
                {
                    CatCardFoodData.FoodType foodType = (CatCardFoodData.FoodType)i;
                    if (cat.IsFull(foodType, true)) continue;
                    int amount = _cattery.GetFoodCount(foodType);

                    for (int j = 0; j < amount; j++)
                    {
                        _cattery.AssignFood(cat, foodType);
                        if (cat.IsFull(foodType, true))
                            break;
                    }
                }
            }
        }
    }
}

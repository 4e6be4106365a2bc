/*
 * Keeps one player's cattery: the cards added to it, running counts per card type, item, toy and
 * food, and the total food its cats require. AddCard updates the counters for every card, but it
 * keeps only cat, costume, toy and stray cards in AllCards and only cats in Cats, and it then runs
 * the cat's event handler. Feeding goes through AssignFood and ReclaimFood. These move food
 * between the pool counters and a cat and record each cat and food type they touch. CreateDiff
 * snapshots those records along with the pool counts, ClearDiff starts a new record, and ApplyDiff
 * replays a snapshot onto this cattery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;


namespace CatGame.Scripts.Logic
{
    public class GameCattery
    {
        
        /// <summary>
        /// Holds only cards of the accepted types. Cats is the subset that has cat data, and
        /// UpdateCatOrder can replace its order.
        /// </summary>
        public readonly List<GameCatteryCard> AllCards = new List<GameCatteryCard>();
        public readonly List<GameCatteryCard> Cats = new List<GameCatteryCard>();
        
        public static readonly CatCardData.CardType[] AcceptedCardTypes = new[] {
            CatCardData.CardType.cat,
            CatCardData.CardType.costume,
            CatCardData.CardType.toy,
            CatCardData.CardType.stray
        };
        
        /// <summary>
        /// Counts every added card, indexed by its CardType value, so that value must be below 8.
        /// </summary>
        private readonly int[] _counters = new int[8];
        
        /// <summary>
        /// The food pool, one slot per FoodType value. CatteryDiff and ApplyDiff loop over all four
        /// slots.
        /// </summary>
        public readonly int[] foodCounters = new[] { 0, 0, 0, 0 };
        private readonly int[] _itemCounters = new int[3];
        public readonly int[] toyCounters = new int[5];    // This is the number of toys - per type - that HAS ENDED UP IN populating this cattery.
        public readonly List<List<string>> toySets = new List<List<String>>();    // This is the number of toys - per set - that HAS ENDED UP IN populating this cattery.

        /// <summary>
        /// Covers only the first three FoodType values, so GetTotalRequiredFood only works for
        /// those.
        /// </summary>
        private readonly int[] _totalRequiredFood = new[] { 0, 0, 0 };

        /// <summary>
        /// The cats whose food changed since the last ClearDiff, with one entry for each AssignFood
        /// or ReclaimFood call.
        /// </summary>
        private HashSet<Update> _updatedCats = new HashSet<Update>();

        public GameCattery()
        {
        }
        
        /// <summary>
        /// Searches in a straight line by id and returns null when no card matches.
        /// </summary>
        public GameCatteryCard GetCardById(CardDataId cardId)
        {
            return AllCards.FirstOrDefault(card => card.Data.Id == cardId);
        }
        
        public void AddCard(GameCard card)
        {
            // The wrapper is built before the type filter below, so it is thrown away for rejected
            // card types.
            var wrappedCard = new GameCatteryCard(card.Data, card.Data.GetComponent<CatCardCatData>());

            var data = card.Data;
            
            // Add any food on the card to our counters
            var foodData = data.GetComponent<CatCardFoodData>();
            if (foodData)
            {
                // Food printed on the card goes straight into the pool, even for card types that
                // are rejected further down.
                foodCounters[(int)foodData.Type] += foodData.Amount;
            }
            
            // if there is any items on the card, increment counter
            var itemData = data.GetComponent<CatCardItemData>();
            if (itemData)
            {
                _itemCounters[(int)itemData.Type]++;
            }
            
            var catData = data.GetComponent<CatCardCatData>();
            if (catData)
            {
                // Adds this cat's requirement for each of the first three food types to the
                // running totals.
                for (var i = 0; i < _totalRequiredFood.Length; i++)
                {
                    _totalRequiredFood[i] += catData.GetFoodRequirement((CatCardFoodData.FoodType)i);
                }
            }
            
            // if there is any toys on the card, increment counter (handles toy item 1 and 2)
            var toyData = data.GetComponent<CatCardToyData>();
            if (toyData)
            {
                toyCounters[(int)toyData.Type]++;
                
                // Finds the first set that does not yet hold this card's id, so a set holds each
                // id at most once and a repeated id goes into a later set.
                var setIndex = 0;
                while(setIndex < toySets.Count) {
                    if (toySets[setIndex].Contains(data.Id.Id))
                        setIndex++;
                    else
                        break;
                }
                
                // Adds a list when the chosen set is the last one. For example, for toy A with no
                // sets, a list is added and A goes to set 0. For B, set 0 lacks B, a second list
                // is added and B joins set 0. For A again, set 1 is chosen, a third list is added
                // and A goes to set 1.
                if (toySets.Count <= setIndex + 1)
                    toySets.Add(new List<string>());

                
                toySets[setIndex].Add(data.Id.Id);
            }

            // Count all cards for score based functions
            _counters[(int)data.Type]++;
            
            // The counters above include every card. Only accepted types are kept as cards, and
            // only cats among them reach Cats and the add handler.
            if (!AcceptedCardTypes.Contains(data.Type)) {
                return;
            }
            
            AllCards.Add(wrappedCard);
            if (wrappedCard.CatData == null) {
                return;
            }
            
            Cats.Add(wrappedCard);
            
            // Trigger card logic when it's flipped on.
            wrappedCard.Data.GetComponent<ICatCardEventHandler>()?.OnAddedToCattery(wrappedCard, this);
        }

        /// <summary>
        /// Replaces the contents and order of Cats with the given list and leaves AllCards as it
        /// is.
        /// </summary>
        public void UpdateCatOrder(List<GameCatteryCard> catOrder)
        {
            Cats.Clear();
            Cats.AddRange(catOrder);
        }

        //reclaiming all food to common pool
        public void ReclaimFood(GameCatteryCard card, CatCardFoodData.FoodType foodType, int count)
        {
            // Moves count units from the cat back into the pool, then runs the handler so it sees
            // the reduced food, then records the cat for the next diff.
            card.RemoveFood(foodType, count);
            AddFood(foodType, count);
            card.Data.GetComponent<ICatCardEventHandler>()?.OnFoodRemoved(card, this);
            
            _updatedCats.Add(new Update(card, foodType));
        }

        // Checks if you have required food, and takes required food from common pool if you do
        public bool AssignFood(GameCatteryCard card, CatCardFoodData.FoodType foodType)
        {
            // card.AssignFood decides whether the cat takes this food. Only then is one unit taken
            // from the pool, and RemoveFood throws if the pool holds none.
            if (card.AssignFood(foodType))
            {
                RemoveFood(foodType);
                card.Data.GetComponent<ICatCardEventHandler>()?.OnFoodAssigned(card, this, foodType);
                _updatedCats.Add(new Update(card, foodType));
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Each update carries a cat's absolute count for one food type, not a change. OrderBy
        /// computes every key from the counts before any update here is applied, and false sorts
        /// before true, so reductions and unchanged entries run before increases.
        /// </summary>
        public void ApplyDiff(CatteryDiff diff)
        {
            // Food taken back goes first, as a turn's feeding reclaims before it assigns.
            foreach (var change in diff.Updates.OrderBy(u => u.Amount > GetCardById(new CardDataId(u.CatID)).GetFoodCount(u.FoodType)))
            {
                var foodType = change.FoodType;
                var card = GetCardById(new CardDataId(change.CatID));

                // Fails when the id is not in this cattery, since GetCardById then returns null.
                // Food is taken and given as ReclaimFood and AssignFood do it, so the card's handler
                // runs as it did in the live game.
                var handler = card.Data.GetComponent<ICatCardEventHandler>();
                // A reduction jumps straight to the target with a single OnFoodRemoved call. For
                // example, going from 3 to 1 sets 1 and fires the handler once.
                if (change.Amount < card.GetFoodCount(foodType))
                {
                    card.SetFood(foodType, change.Amount);
                    handler?.OnFoodRemoved(card, this);
                }
                // An increase steps one unit at a time so OnFoodAssigned fires once per unit. For
                // example, going from 1 to 3 fires it twice. Equal counts run neither branch.
                while (card.GetFoodCount(foodType) < change.Amount)
                {
                    card.SetFood(foodType, card.GetFoodCount(foodType) + 1);
                    handler?.OnFoodAssigned(card, this, foodType);
                }
            }

            // Pool counts are set last and overwritten directly, so any pool changes the handlers
            // made above are replaced by the diff's values.
            var counterLength = 4;
            for (int i = 0; i < counterLength; i++)
            {
                SetFoodCount((CatCardFoodData.FoodType)i, diff.FoodCounters[i]);
            }
        }

        /// <summary>
        /// The diff reads each recorded cat's count at the moment of this call, not at each change.
        /// </summary>
        public CatteryDiff CreateDiff()
        {
            return new CatteryDiff(_updatedCats, this);
        }
        
        /// <summary>
        /// Only the change record is reset. The counters and cards stay as they are.
        /// </summary>
        public void ClearDiff()
        {
            _updatedCats = new HashSet<Update>();
        }

        /// <summary>
        /// Counts every added card of this type, including types that are not kept in AllCards.
        /// </summary>
        public int GetCardCount(CatCardData.CardType cardType)
        {
            return _counters[(int)cardType];
        }

        public int GetItemCount(CatCardItemData.ItemType itemType)
        {
            return _itemCounters[(int)itemType];
        }

        public int GetFoodCount(CatCardFoodData.FoodType foodType)
        {
            return foodCounters[(int)foodType];
        }
        
        public void AddItem(CatCardItemData.ItemType itemType)
        {
            _itemCounters[(int)itemType]++;
        }

        public void RemoveItem(CatCardItemData.ItemType itemType, int amount)
        {
            var itemCount = _itemCounters[(int)itemType];
            // Throws without changing the count when more is taken than is held. Taking exactly
            // the held amount leaves zero.
            if (amount > itemCount)
            {
                throw new Exception(
                    $"Can't take more ({itemType}) than we have! Have: {itemCount}, taking: {amount}");
            }

            _itemCounters[(int)itemType] = itemCount - amount;
        }
        
        public void AddFood(CatCardFoodData.FoodType foodType, int amount = 1)
        {
            foodCounters[(int)foodType] += amount;
        }

        public void RemoveFood(CatCardFoodData.FoodType foodType, int amount = 1)
        {
            var foodCount = foodCounters[(int)foodType];
            if (amount > foodCount)
            {
                throw new Exception(
                    $"Can't take more food ({foodType}) than we have! Have: {foodCount}, taking: {amount}");
            }

            foodCounters[(int)foodType] = Mathf.Max(foodCounters[(int)foodType] - amount, 0);
        }

        /// <summary>
        /// Overwrites the count without any checks. ApplyDiff uses this to restore the pool.
        /// </summary>
        public void SetFoodCount(CatCardFoodData.FoodType foodType, int amount)
        {
            foodCounters[(int)foodType] = amount;
        }
        
        public int GetTotalRequiredFood(CatCardFoodData.FoodType foodType)
        {
            return _totalRequiredFood[(int)foodType];
        }

        /// <summary>
        /// Pairs a cat with a food type whose count changed. Equals is not overridden, so the
        /// HashSet compares entries by reference and can hold the same pair twice.
        /// </summary>
        public class Update
        {
            public GameCatteryCard card;
            public CatCardFoodData.FoodType foodType;
            
            public Update(GameCatteryCard card, CatCardFoodData.FoodType foodType)
            {
                this.card = card;
                this.foodType = foodType;
            }
        }

        /// <summary>
        /// A serializable snapshot of pool counts and the changed cats' counts, which ApplyDiff
        /// replays. The empty constructor lets a serializer create it before filling the fields.
        /// </summary>
        [Serializable]
        public class CatteryDiff
        {

            public List<FoodUpdate> Updates;
            public int[] FoodCounters;

            public CatteryDiff()
            {
            }

            public CatteryDiff(HashSet<Update> i_updates, GameCattery cattery)
            {
                // Copies all four pool counters as they are at this moment.
                var numFoodTypes = 4;
                FoodCounters = new int[numFoodTypes];
                for (var i = 0; i < numFoodTypes; ++i)
                {
                    FoodCounters[i] = cattery.GetFoodCount((CatCardFoodData.FoodType)i);
                }
                
                Updates = new List<FoodUpdate>();

                foreach (var update in i_updates)
                {
                    // Stores the raw id string, which ApplyDiff wraps back into a CardDataId to
                    // find the card.
                    var catId = update.card.Data.Id.Id;
                    var amount = update.card.GetFoodCount(update.foodType);
                    var foodType = update.foodType;
                    
                    Updates.Add(new FoodUpdate(catId, foodType, amount));
                }
            }

            /// <summary>
            /// One cat's absolute count for one food type, keyed by the cat's id string.
            /// </summary>
            [Serializable]
            public class FoodUpdate
            {
                public string CatID;
                public CatCardFoodData.FoodType FoodType;
                public int Amount;

                public FoodUpdate(string catId, CatCardFoodData.FoodType foodType, int amount)
                {
                    CatID = catId;
                    FoodType = foodType;
                    Amount = amount;
                }
            }
        }
    }
}

/*
 * Boosts candidate cards that suit the special cats a player already owns. Each owned cat whose
 * card id is a key in modifiers runs its nested modifier over the row or column. The results are
 * doubled, summed and averaged over the cats that gave a nonzero result. The nested modifiers
 * count matching cards: food cards less a penalty for weak plain cats, cats of the player's rarest
 * colour, cats of one colour, or cards of one type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.AI.Priorities
{
    public class ObtainedCatsModifier: ScaledWeightedPriority
    {
        /// <summary>
        /// Each instance builds its own table. Ids absent from it contribute nothing, and keys are
        /// matched exactly against Data.Id.Id.
        /// </summary>
        public Dictionary<string, WeightedPriority> modifiers = new Dictionary<string, WeightedPriority>()
        {
            {"Cow", new CowModifier()}, 
            {"Alvin", new CatColourModifier(CatCardCatData.Colour.orange)}, 
            {"Dinah", new CatColourModifier(CatCardCatData.Colour.white)},
            {"Luna", new CatColourModifier(CatCardCatData.Colour.black)},
            {"Antoinette", new CatColourModifier(CatCardCatData.Colour.white)},
            {"Eliot", new CatColourModifier(CatCardCatData.Colour.black)},
            {"Florence", new CatColourModifier(CatCardCatData.Colour.orange)},
            {"Penny", new CardTypeModifier(CatCardData.CardType.toy)},
            {"Zoroaster", new CardTypeModifier(CatCardData.CardType.costume)},
            {"LeVarPurrton", new LeVarPurrtonModifier()}
        };


        public ObtainedCatsModifier(float startMultiplier, float finalMultiplier) : base(startMultiplier, finalMultiplier)
        {
        }

        public ObtainedCatsModifier(float multiplier) : base(multiplier)
        {
        }
        
        public override float GetBaseWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
        {
            float priority = 0;
            int relevantCatsCount = 0;
            foreach (GameCatteryCard cat in GetPlayerCattery(gameState, playerIndex).Cats)
            {
                // Duplicate owned cards with the same id each run their modifier and each count
                // toward the average.
                if (modifiers.ContainsKey(cat.Data.Id.Id))
                {
                    float weight = modifiers[cat.Data.Id.Id].GetWeight(gameState, rowColCards, playerIndex);
                    priority += weight * 2;
                    if (weight != 0f)
                    {
                        relevantCatsCount++;
                    }
                }
            }

            if (priority != 0 && relevantCatsCount != 0) // Cows should only double if they were the only cat around
            {
                // Example: weights 2 and 1 give priority 6 over 2 cats, returning 3, while a
                // single cat with weight 3 returns 6. A cat scoring 0 stays out of the divisor,
                // but negative weights still count.
                return priority / relevantCatsCount;
            }
            
            return priority;
        }
        
        /// <summary>
        /// Adds 1 per food card and subtracts medPriority for each cat card with no effect and
        /// fedScore of 1 or less. A row of weak plain cats can therefore make the total negative.
        /// </summary>
        private class CowModifier : WeightedPriority
        {
            public CowModifier()
            {
            }

            public override float GetWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
            {
                int priority = 0;
                foreach (GameCard card in rowColCards)
                {
                    CatCardFoodData foodData = card.Data.GetComponent<CatCardFoodData>();
                    if (foodData != null)
                    {
                        priority += 1;
                    }

                    if (card.CatData != null && !card.CatData.hasEffect && card.CatData.fedScore <= 1)
                    {
                        priority -= medPriority; // Discourage progress on other cats
                    }
                }
                
                return priority;
            }
        }

        /// <summary>
        /// Counts owned cats' colours the same way as LeVarPurrtonStrayWeight, then adds 1 for each
        /// row cat showing the least common colour.
        /// </summary>
        private class LeVarPurrtonModifier : WeightedPriority
        {
            public LeVarPurrtonModifier()
            {
                
            }
            
            public override float GetWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
            {
                GameCattery cattery = GetPlayerCattery(gameState, playerIndex);
                int priority = 0;

                int[] colourTypeCount = new int[3];
                
                foreach (GameCatteryCard cat in cattery.Cats)
                {
                    foreach (CatCardCatData.Colour colour in cat.CatData.colours)
                    {
                        colourTypeCount[(int)colour] += 1;
                    }
                }
                
                // Array.IndexOf returns the first minimum, so on ties the colour with the lowest
                // index wins; that index is cast straight to Colour.
                CatCardCatData.Colour lowestColourCatType =
                    (CatCardCatData.Colour)Array.IndexOf(colourTypeCount, colourTypeCount.Min());
                foreach (GameCard card in rowColCards)
                {
                    // Non-cat cards are skipped before CatData is read.
                    if (!card.IsCat)
                    {
                        continue;
                    }
                    
                    if (card.CatData.colours.Contains(lowestColourCatType))
                    {
                        priority += 1;
                    }
                }

                return priority;
            }
        }

        /// <summary>
        /// Adds 1 for each cat card whose colours include the configured colour, so a multi-colour
        /// cat counts once.
        /// </summary>
        private class CatColourModifier : WeightedPriority
        {
            private CatCardCatData.Colour _colour;
            public CatColourModifier(CatCardCatData.Colour colour)
            {
                _colour = colour;
            }
            
            public override float GetWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
            {
                int priority = 0;
                foreach (GameCard card in rowColCards)
                {
                    if (!card.IsCat)
                    {
                        continue;
                    }
                    
                    if (card.CatData.colours.Contains(_colour))
                    {
                        priority += 1;
                    }
                }
                
                return priority;
            }
        }

        /// <summary>
        /// Adds 1 for each card whose card type matches, whatever kind of card it is.
        /// </summary>
        private class CardTypeModifier : WeightedPriority
        {
            private CatCardData.CardType _type;
            public CardTypeModifier(CatCardData.CardType type)
            {
                _type = type;
            }
            
            public override float GetWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
            {
                int priority = 0;
                foreach (GameCard card in rowColCards)
                {
                    if (card.Data.Type == _type)
                    {
                        priority += 1;
                    }
                }
                
                return priority;
            }
        }
    }
}

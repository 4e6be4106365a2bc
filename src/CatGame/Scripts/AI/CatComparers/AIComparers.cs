using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.AI.CatComparers
{
    /// <summary>
    /// Orders cats by total food required, lowest first. For example, requirements 2,1,0,0 (total
    /// 3) sort before 1,1,1,1 (total 4).
    /// </summary>
    public class CatComparerCheapestFirst : Comparer<GameCatteryCard>
    {
        public override int Compare(GameCatteryCard a, GameCatteryCard b)
        {
            int aScore = 0;
            int bScore = 0;

            // The cast covers food-type values 0 to 3 only. A fifth food type would be left out of
            // the total.
            for (int i = 0; i < 4; i++) // assuming 4 food types
            {
                aScore += a.GetFoodRequirement((CatCardFoodData.FoodType) i);
                bScore += b.GetFoodRequirement((CatCardFoodData.FoodType) i);
            }

            return aScore.CompareTo(bScore);
        }
    }

    public class CatComparerSpecialCatsFirst : Comparer<GameCatteryCard>
    {
        /// <summary>
        /// Each function scores the named cat against the other cat passed in. The AIs sort by this
        /// comparer descending, so 1 puts the named cat earlier, -1 puts it later, and 0 means no
        /// order.
        /// </summary>
        private Dictionary<string, System.Func<GameCatteryCard, int>> catComparers =
                new Dictionary<string, System.Func<GameCatteryCard, int>>
                {
                    {  // Cow should be fed first - + score
                        "Cow",
                        otherCat => 1
                    },
                    {  // Waffle should be fed first - + score
                        "Waffle",
                        otherCat => 1
                    },
                    {  // Special truffle behaviour
                        "Truffle",
                        otherCat =>
                        {
                            if (otherCat.CatData.hasEffect)
                                return -1; // Give food to special cats first - they may be +-

                            switch (otherCat.CatData.fedScore)
                            {
                                case 2: // truffle needs to be fed before 2:1 cats bc ++ vs +-
                                    return 0;
                                case 1: // truffle needs to be fed first for ++ single iteration
                                    return 1;
                                default:
                                    // Any fedScore other than 1 or 2 lands here: scores below 1
                                    // give 1, and scores above 2 give -1.
                                    return otherCat.CatData.fedScore < 1 ? 1 : -1;
                            }
                        }
                    }
                };

        public override int Compare(GameCatteryCard a, GameCatteryCard b)
        {
            // -2 marks "no special rule" for that side. No rule function returns -2.
            int aScore = -2;
            int bScore = -2;

            if (catComparers.ContainsKey(a.Data.Id.Id))
                aScore = catComparers[a.Data.Id.Id](b);

            if (catComparers.ContainsKey(b.Data.Id.Id))
                bScore = catComparers[b.Data.Id.Id](a);

            // Special-cat rules take precedence over every other ordering below.
            if (aScore != -2 || bScore != -2)
            {
                if (aScore == bScore) // -1:-1 or  1:1
                    return 0;
                // If both cats have a rule and the scores differ, a's score wins. If only b has a
                // rule, its score is from b's side, so it is negated. Example: plain cat vs Cow
                // gives bScore 1, so the result is -1 and Cow comes first in a descending sort.
                return aScore != -2 ? aScore : bScore * -1;
            }

            // When both cats have effects, a cat with no fedRequirement (-1) sorts before one that
            // has a requirement. Two cats with requirements sort by requirement, ascending.
            if (a.CatData.hasEffect && b.CatData.hasEffect)
            {
                if (a.CatData.fedRequirement != -1 && b.CatData.fedRequirement != -1)
                {
                    if (a.CatData.fedRequirement == b.CatData.fedRequirement)
                        return 0;
                    if (a.CatData.fedRequirement > b.CatData.fedRequirement)
                        return 1;
                    return -1;
                }

                if (a.CatData.fedRequirement != -1)
                    return 1;
                if (b.CatData.fedRequirement != -1)
                    return -1;
            }

            // Effect cats sort after plain cats. Plain cats sort by fedScore, ascending.
            if (a.CatData.hasEffect)
                return 1;
            if (b.CatData.hasEffect)
                return -1;

            return a.CatData.fedScore.CompareTo(b.CatData.fedScore);
        }
    }

    public class CatComparerPriorityModifiers : Comparer<GameCatteryCard>
    {

        /// <summary>
        /// Field initializers run before this body, so modifiers is already filled here. A modifier
        /// counts only if its named cat is in this cattery.
        /// </summary>
        public CatComparerPriorityModifiers(GameCattery cattery)
        {
            List<System.Func<GameCatteryCard, int>> applicableModifiers = new List<System.Func<GameCatteryCard, int>>();
            foreach (string modifierKey in modifiers.Keys)
            {
                GameCatteryCard found = cattery.Cats.Find((GameCatteryCard card) => card.Data.Id.Id == modifierKey);
                if (found != null)
                    applicableModifiers.Add(modifiers[modifierKey]);
            }

            // Each applicable modifier adds 1 per matching colour. Example: with Luna and Eliot
            // both present, a black cat gets priority 2, and cats with higher priority sort later.
            foreach (GameCatteryCard cat in cattery.Cats)
            {
                priorities.Add(cat, 0);
                foreach (System.Func<GameCatteryCard, int> modifier in applicableModifiers)
                {
                    priorities[cat] += modifier(cat);
                }

                Debug.Log($"{cat.Data.Id.Id}: {priorities[cat]}");
            }
        }

        Dictionary<GameCatteryCard, int> priorities = new Dictionary<GameCatteryCard, int>();
        private Dictionary<string, System.Func<GameCatteryCard, int>> modifiers =
                new Dictionary<string, System.Func<GameCatteryCard, int>>
                {
                    {   // Luna should be fed after cats with black
                        "Luna",
                        otherCat =>
                        {
                            if(otherCat.CatData.colours.Contains(CatCardCatData.Colour.black)) return 1;
                            return 0;
                        }

                    },
                    {   // Alivin should be fed after cats with orange
                        "Alvin",
                        otherCat =>
                        {
                            if(otherCat.CatData.colours.Contains(CatCardCatData.Colour.orange)) return 1;
                            return 0;
                        }

                    },
                    {   // Dinah should be fed after cats with white
                        "Dinah",
                        otherCat =>
                        {
                            if(otherCat.CatData.colours.Contains(CatCardCatData.Colour.white)) return 1;
                            return 0;
                        }

                    },
                    {   // Antoinette should be fed after cats with white
                        "Antoinette",
                        otherCat =>
                        {
                            if(otherCat.CatData.colours.Contains(CatCardCatData.Colour.white)) return 1;
                            return 0;
                        }

                    },
                    {   // Eliot should be fed after cats with black
                        "Eliot",
                        otherCat =>
                        {
                            if(otherCat.CatData.colours.Contains(CatCardCatData.Colour.black)) return 1;
                            return 0;
                        }

                    },
                    {   // Florence should be fed after cats with orange
                        "Florence",
                        otherCat =>
                        {
                            if(otherCat.CatData.colours.Contains(CatCardCatData.Colour.orange)) return 1;
                            return 0;
                        }

                    }
                };

        /// <summary>
        /// Only cats that were in the cattery when this comparer was built have an entry. Any other
        /// cat makes the dictionary lookup throw.
        /// </summary>
        public override int Compare(GameCatteryCard a, GameCatteryCard b)
        {
            return priorities[a].CompareTo(priorities[b]);
        }

    }
}

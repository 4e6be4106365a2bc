/*
 * Counts collected cat cards whose colours are exactly the configured set, in any order.
 */
using System.Linq;
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.Achievements {

    public class CollectCatColoursAchievement : CollectableCatGameAchievement {
        public CatCardCatData.Colour[] catColours;

        protected override bool IsMatch(GameCard card) {
            if (!card.IsCat) { return false; }
            // The lengths must be equal and no configured colour may be missing from the card:
            // configured A,B matches a card with B,A but not one with A,B,C.
            return card.CatData.colours.Count == catColours.Length && !catColours.Except(card.CatData.colours).Any();
        }
    }

}

/*
 * Counts collected cards whose id string exactly equals cardID, following the collecting rules of
 * the base class.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.Achievements {

    public class CollectCardAchievement : CollectableCatGameAchievement {
        public string cardID;

        protected override bool IsMatch(GameCard card) {
            return card.Data.Id.Id == cardID;
        }
    }

}

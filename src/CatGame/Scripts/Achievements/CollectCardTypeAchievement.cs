/*
 * Counts collected cards whose card type equals the configured type, following the base class's
 * collecting and counting rules.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.Achievements {

    public class CollectCardTypeAchievement : CollectableCatGameAchievement {
        public CatCardData.CardType type;
        
        protected override bool IsMatch(GameCard card) {
            return card.Data.Type == type;
        }
    }

}

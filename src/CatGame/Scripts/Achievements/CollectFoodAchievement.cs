/*
 * Counts collected food cards of the configured food type; the base class adds each matching
 * card's Amount rather than one.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.Achievements {

    public class CollectFoodAchievement : CollectableCatGameAchievement {
        public CatCardFoodData.FoodType foodType;
        
        protected override bool IsMatch(GameCard card) {
            // Non-food cards are rejected before the food component is fetched.
            if (card.Data.Type != CatCardData.CardType.food) { return false; }
            return card.Data.GetComponent<CatCardFoodData>().Type == foodType;
        }
    }
    
}

/*
 * Completes when, after a scoring, a human player's cat with id "Cow" holds at least targetCount
 * food in total across all food types. Here targetCount is this class's own field, and no counting
 * progress is kept between scorings.
 */
using System.Linq;
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.Achievements {
    public class FeedCowAchievement : CatGameAchievement {
        public int targetCount;
        
        public FeedCowAchievement() {}
        
        public override bool OnActionTriggeredImpl(GameStateManager gameState, GameAction triggerAction) {
            return false;
        }

        public override bool OnEventTriggeredImpl(GameStateManager gameState, GameEvent triggerEvent) {
            ScoringCompleteEvent scoringComplete = triggerEvent as ScoringCompleteEvent;
            if (scoringComplete == null) { return false; }
            foreach (var result in scoringComplete.results) {
                if (gameState.CurrentState.Current.IsAI(result.playerIndex) && !CatGameGlobalSettings.AutoPlay) { continue; }
                // Uses the cattery carried in the scoring result rather than the live game state.
                GameCattery cattery = result.playerCattery;
                var cowCat = cattery.Cats.Find(cat => cat.Data.Id.Id == "Cow");
                // Players without that cat are skipped.
                if (cowCat == null) { continue; }
                // Example: food counts 2, 0 and 3 sum to 5, which meets a targetCount of 5.
                if (cowCat.GetAllFoodCounts().Sum() >= targetCount) {
                    Data.IsComplete = true;
                    return Data.IsComplete;
                }
            }

            return false;
        }
    }

}

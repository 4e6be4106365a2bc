/*
 * Counts food of one type eaten by fed cats of human players, or of all players with AutoPlay.
 * Each scoring's total is added to the saved count until targetCount is reached.
 */
using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.Achievements {
    public class FeedCatsAchievement : CountableCatGameAchievement {
        public CatCardFoodData.FoodType foodType;
        
        public FeedCatsAchievement() {}
        

        public override bool OnActionTriggeredImpl(GameStateManager gameState, GameAction triggerAction) {
            return false;
        }

        public override bool OnEventTriggeredImpl(GameStateManager gameState, GameEvent triggerEvent) {
            // Runs once per ScoringCompleteEvent; the sum is read from the current game state, not
            // from the event.
            if (!(triggerEvent is ScoringCompleteEvent)) { return false; }
            int feedCount = 0;
            for (var i = 0; i < gameState.CurrentState.Persistent.PlayerCount; ++i) {
                if (gameState.CurrentState.Current.IsAI(i) && !CatGameGlobalSettings.AutoPlay) { continue; }
                foreach (var cat in gameState.CurrentState.Current.Players[i].Cattery.Cats) {
                    // Cats that are not fed contribute nothing, even if they hold food of this
                    // type.
                    if (!cat.IsFed()) {
                        continue;
                    }
                    feedCount += cat.GetFoodCount(foodType);
                }
            }

            // Example: saved 7, target 10, and this scoring finds 2 and 4 of the type on fed cats;
            // Min(13, 10) stores 10 and completes it. Progress is not reset between games.
            CountableData.currentCount = Mathf.Min(CountableData.currentCount + feedCount, targetCount);
            Data.IsComplete = CountableData.currentCount >= targetCount;
            return Data.IsComplete;
        }
    }

}

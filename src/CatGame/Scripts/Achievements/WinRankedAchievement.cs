/*
 * Counts scorings in ranked games whose first result belongs to a human player, or to anyone when
 * AutoPlay is on, and completes at targetCount.
 */
using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.Achievements {

    public class WinRankedAchievement : CountableCatGameAchievement {
        
        public WinRankedAchievement() {
            rankedOnly = true;
        }
        
        public override bool OnActionTriggeredImpl(GameStateManager gameState, GameAction triggerAction) {
            return false;
        }

        public override bool OnEventTriggeredImpl(GameStateManager gameState, GameEvent triggerEvent) {
            ScoringCompleteEvent scoringComplete = triggerEvent as ScoringCompleteEvent;
            if (scoringComplete == null) { return false; }
            // When the first result belongs to an AI, the count is unchanged but completion is
            // still re-checked.
            if (!gameState.CurrentState.Current.IsAI(scoringComplete.results[0].playerIndex) || CatGameGlobalSettings.AutoPlay) {
                CountableData.currentCount++;
            }

            Debug.Log($"Incrementing {achievementID}: {CountableData.currentCount}/{targetCount}");
            // Example: with target 3, the third counted scoring gives 3 >= 3 and completes it.
            Data.IsComplete = CountableData.currentCount >= targetCount;
            return Data.IsComplete;
        }
    }

}

/*
 * Counts water spray actions taken by a human player, or by anyone when AutoPlay is on, adding one
 * per action up to targetCount.
 */
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;
using UnityEngine;

namespace CatGame.Scripts.Achievements {

    public class UseSprayAchievement : CountableCatGameAchievement {

        public UseSprayAchievement() {}

        public override bool OnActionTriggeredImpl(GameStateManager gameState, GameAction triggerAction) {
            if (!(triggerAction is WaterSpray)) { return false; }
            if (gameState.CurrentState.Current.IsAI(gameState.CurrentState.Current.CurrentTurn.CurrentPlayerID) && !CatGameGlobalSettings.AutoPlay) { return false; }
            // Sprays in round 0 are not counted.
            if (gameState.CurrentState.Current.CurrentTurn.RoundId == 0) { return false; }
            
            // Example: count 4 and target 5 give 5 and complete the achievement. A later spray
            // never reaches this line, because the base class skips completed achievements.
            CountableData.currentCount = Mathf.Min(CountableData.currentCount + 1, targetCount);
            Debug.Log($"Incrementing {achievementID}: {CountableData.currentCount}/{targetCount}");
            Data.IsComplete            = CountableData.currentCount >= targetCount;
            return Data.IsComplete;
        }

        public override bool OnEventTriggeredImpl(GameStateManager gameState, GameEvent triggerEvent) {
            return false;
        }
    }

}

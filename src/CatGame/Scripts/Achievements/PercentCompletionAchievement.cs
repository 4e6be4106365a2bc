/*
 * Tracks the share of all achievements that are unlocked, as a whole-number percent capped at
 * targetCount. Progress is recomputed from the service rather than accumulated. This happens once
 * when achievements are loaded, and again each time the listener replays an AchievementEarnedEvent
 * after another achievement is earned. The constructor sets includeInUnlockCount to false.
 */
using CatGame.Scripts.Logic;
using Shared.Scripts.Achievements;
using UnityEngine;

namespace CatGame.Scripts.Achievements {

    public class PercentCompletionAchievement : CountableCatGameAchievement {

        public PercentCompletionAchievement() {
            includeInUnlockCount = false;
        }

        public override string GetProgressString(AchievementService achievementService) {
            // Both counts are expressed in achievements: each percent is applied to the total and
            // rounded up.
            var required = Mathf.Ceil(achievementService.GetAchievements().Count * (targetCount / 100.0f));
            var current  = Mathf.Ceil(achievementService.GetAchievements().Count * (CountableData.currentCount / 100.0f));
            // Example: 40 achievements, targetCount 50 and count 25 give required Ceil(40 × 0.5) =
            // 20, current Ceil(40 × 0.25) = 10, and "50% (10/20)". The leading percent is progress
            // toward the target, not a share of all achievements.
            return (int) ((float)CountableData.currentCount / targetCount * 100) + "% (" + current + "/" + required + ")";
        }

        public override bool OnActionTriggeredImpl(GameStateManager gameState, GameAction triggerAction) {
            return false;
        }

        public override bool OnEventTriggeredImpl(GameStateManager gameState, GameEvent triggerEvent) {
            if (!(triggerEvent is AchievementEarnedEvent)) { return false; }
            var achievementEvent = (AchievementEarnedEvent) triggerEvent;
            CheckProgress(achievementEvent.achievementService);
            return Data.IsComplete;
        }

        public override void OnAchievementsLoaded(AchievementService achievementService) {
            CheckProgress(achievementService);
        }

        private void CheckProgress(AchievementService achievementService) {
            // GetUnlockedPercent is multiplied by 100 and truncated, so 0.375 becomes 37.
            CountableData.currentCount = (int)(achievementService.GetUnlockedPercent() * 100);
            CountableData.currentCount = Mathf.Min(CountableData.currentCount, targetCount);
            Debug.Log($"Incrementing {achievementID}: {CountableData.currentCount}/{targetCount}");
            Data.IsComplete            = CountableData.currentCount >= targetCount;
        }
    }

}

/*
 * Feeds every game action and game event to each registered achievement and reports the ones that
 * become earned. The constructor hooks into two sources: it pushes itself onto the controller's
 * action handlers, so ProcessAction sees actions, and it subscribes ProcessEvent to the static
 * GameEvent handler delegate. Both routes end in ProcessAchievementEvent. After each earned
 * achievement, that method replays an AchievementEarnedEvent through the same loop, so
 * achievements that track other achievements can react.
 */
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;
using Shared.Scripts.Achievements;

namespace CatGame.Scripts.Achievements {

    public class AchievementEventListener : IGameActionHandler {

        private AchievementService _achievementService;
        private GameStateManager   _gameState;

        public AchievementEventListener(AchievementService achievements, GameStateManager gameState, CatGameController gameController) {
            _achievementService     = achievements;
            _gameState              = gameState;
            gameController.actionHandlers.Push(this);
            GameEventHandler.eventHandlers += ProcessEvent;
        }

        public bool CanQueueAction(GameAction action) {
            // Returns true for every action without looking at it.
            return true;
        }

        public bool ProcessAction(GameAction action, GameActionProcessor processor) {
            ProcessAchievementEvent(_gameState, action);
            return false;
        }

        private void ProcessEvent(GameEvent gameEvent) {
            ProcessAchievementEvent(_gameState, gameEvent);
        }

        private void ProcessAchievementEvent(GameStateManager gameState, object gameEvent) {
            var achievements = _achievementService.GetAchievements();
            foreach (var achievementData in achievements) {
                CatGameAchievement achievement = (CatGameAchievement) achievementData.currentState;
                // Actions go to OnActionTriggered. Anything else, including the nested
                // AchievementEarnedEvent, goes to OnEventTriggered after an as GameEvent cast.
                var earned = gameEvent is GameAction ? achievement.OnActionTriggered(gameState, gameEvent as GameAction) : achievement.OnEventTriggered(gameState, gameEvent as GameEvent);
                if (earned) {
                    _achievementService.AchievementEarned(achievement);
                    // In the shown subclasses, an achievement that returns true has already set
                    // Data.IsComplete, so the base guard skips it on this nested pass. The
                    // recursion ends once no further achievement is earned.
                    ProcessAchievementEvent(gameState, new AchievementEarnedEvent(){achievementService = _achievementService, earnedAchievement = achievement});
                }
            }
        }
    }

}

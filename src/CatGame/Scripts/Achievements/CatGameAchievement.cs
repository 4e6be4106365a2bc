/*
 * Base for the game's achievements: both public entry points apply the same three filters, then
 * hand the trigger to a subclass hook. An achievement is skipped once it is complete. It is
 * skipped outside ranked games when rankedOnly is set, unless AutoPlay is on. It is also skipped
 * in tutorial games unless allowTutorialProgress is set.
 */
using CatGame.Scripts.Logic;
using Shared.Scripts.Achievements;
using UnityEngine;

namespace CatGame.Scripts.Achievements {

    public abstract class CatGameAchievement : Achievement {
        [SerializeField] public bool rankedOnly;
        [SerializeField] public bool allowTutorialProgress;

        protected CatGameAchievement() {}

        public bool OnEventTriggered(GameStateManager gameState, GameEvent triggerEvent) {
            if (Data.IsComplete) { return false; }
            if (rankedOnly && !gameState.CurrentState.Persistent.Config.Ranked && !CatGameGlobalSettings.AutoPlay) { return false; }
            if (!allowTutorialProgress && gameState.CurrentState.Persistent.Config.IsTutorial) { return false; }
            return OnEventTriggeredImpl(gameState, triggerEvent);
        }

        public bool OnActionTriggered(GameStateManager gameState, GameAction triggerAction) {
            if (Data.IsComplete) { return false; }
            if (rankedOnly && !gameState.CurrentState.Persistent.Config.Ranked && !CatGameGlobalSettings.AutoPlay) { return false; }
            if (!allowTutorialProgress && gameState.CurrentState.Persistent.Config.IsTutorial) { return false; }
            return OnActionTriggeredImpl(gameState, triggerAction);
        }

        /// <summary>
        /// Overrides return true only when this trigger completes the achievement; the listener
        /// then records it as earned.
        /// </summary>
        public abstract bool OnEventTriggeredImpl(GameStateManager gameState, GameEvent    triggerEvent);
        public abstract bool OnActionTriggeredImpl(GameStateManager gameState, GameAction triggerAction);
    }

}

/*
 * Completes at the end of a tutorial game of the full type, which the dialog's RunAdvancedTutorial
 * starts. The base class skips tutorial games unless allowTutorialProgress is set, so that flag
 * must be true for this achievement to complete.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.Achievements {

    public class TutorialFullAchievement : CatGameAchievement {

        public TutorialFullAchievement() {}
        
        public override bool OnActionTriggeredImpl(GameStateManager gameState, GameAction triggerAction) {
            return false;
        }

        public override bool OnEventTriggeredImpl(GameStateManager gameState, GameEvent triggerEvent) {
            EndGameEvent endGame = triggerEvent as EndGameEvent;
            if (endGame == null) { return false; }
            if (!gameState.CurrentState.Persistent.Config.IsTutorial) { return false; }
            if (!(gameState.CurrentState.Persistent.Config.gameType is FullGameType)) { return false; }
            Data.IsComplete = true;
            return Data.IsComplete;
        }
    }

}

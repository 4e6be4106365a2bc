/*
 * Completes after a scoring in a tutorial game of the basic type. The base class skips tutorial
 * games unless allowTutorialProgress is set, so this achievement can only ever complete when that
 * flag is true.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.Achievements {

    public class TutorialBasicAchievement : CatGameAchievement {

        public TutorialBasicAchievement() {}

        public override bool OnActionTriggeredImpl(GameStateManager gameState, GameAction triggerAction) {
            return false;
        }

        public override bool OnEventTriggeredImpl(GameStateManager gameState, GameEvent triggerEvent) {
            ScoringCompleteEvent scoringComplete = triggerEvent as ScoringCompleteEvent;
            // Unlike the other tutorial achievements, this one triggers on ScoringCompleteEvent
            // instead of EndGameEvent.
            if (scoringComplete == null) { return false; }
            if (!gameState.CurrentState.Persistent.Config.IsTutorial) { return false; }
            if (!(gameState.CurrentState.Persistent.Config.gameType is BasicGameType)) { return false; }
            Data.IsComplete = true;
            return Data.IsComplete;
        }
    }

}

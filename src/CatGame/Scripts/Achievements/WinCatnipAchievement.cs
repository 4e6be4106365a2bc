/*
 * Ranked-only achievement that completes after a scoring when three conditions hold. Player 0 must
 * be the first entry of the results, must hold at least 4 catnip items, and must have every cat in
 * their cattery fed.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.Achievements {

    public class WinCatnipAchievement : CatGameAchievement {

        public WinCatnipAchievement() {
            rankedOnly = true;
        }
        
        public override bool OnActionTriggeredImpl(GameStateManager gameState, GameAction triggerAction) {
            return false;
        }

        public override bool OnEventTriggeredImpl(GameStateManager gameState, GameEvent triggerEvent) {
            ScoringCompleteEvent scoringComplete = triggerEvent as ScoringCompleteEvent;
            if (scoringComplete == null) { return false; }
            if (scoringComplete.results[0].playerIndex != 0) { return false; }
            GameCattery cattery = gameState.CurrentState.Current.Players[0].Cattery;
            if (cattery.GetItemCount(CatCardItemData.ItemType.catnip) < 4) { return false; }
            foreach (var cat in cattery.Cats) {
                // One unfed cat blocks completion, while a cattery with no cats passes this loop.
                if (!cat.IsFed()) { return false; }
            }

            Data.IsComplete = true;
            return Data.IsComplete;
        }
    }

}

/*
 * Ranked-only achievement that completes after a scoring when player 0 is the first result entry
 * and has strictly more toy cards and strictly more costume cards than player 1.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.Achievements {

    public class WinToysCostumesAchievement : CatGameAchievement {
        
        public WinToysCostumesAchievement() {
            rankedOnly = true;
        }
        
        public override bool OnActionTriggeredImpl(GameStateManager gameState, GameAction triggerAction) {
            return false;
        }

        public override bool OnEventTriggeredImpl(GameStateManager gameState, GameEvent triggerEvent) {
            ScoringCompleteEvent scoringComplete = triggerEvent as ScoringCompleteEvent;
            if (scoringComplete == null) { return false; }
            if (scoringComplete.results[0].playerIndex != 0) { return false; }
            GameCattery player  = gameState.CurrentState.Current.Players[0].Cattery;
            // Only players 0 and 1 are compared; other players' catteries are not read.
            GameCattery opponent = gameState.CurrentState.Current.Players[1].Cattery;
            // Example: toys 3 to 2 and costumes 2 to 1 complete it, while a tie in either count
            // does not.
            if (player.GetCardCount(CatCardData.CardType.toy) > opponent.GetCardCount(CatCardData.CardType.toy) && player.GetCardCount(CatCardData.CardType.costume) > opponent.GetCardCount(CatCardData.CardType.costume)) {
                Data.IsComplete = true;
                return Data.IsComplete;
            }

            return false;
        }
    }

}

/*
 * Completes at game end when any human player has at least as many costume cards as cats in their
 * cattery.
 */
using System;
using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.Achievements {

    public class CostumesForCatsAchievement : CatGameAchievement {

        public CostumesForCatsAchievement() {}

        public override bool OnActionTriggeredImpl(GameStateManager gameState, GameAction triggerAction) {
            return false;
        }

        public override bool OnEventTriggeredImpl(GameStateManager gameState, GameEvent triggerEvent) {
            // Checked once per finished game, on the EndGameEvent only.
            if (!(triggerEvent is EndGameEvent)) { return false; }
            for (var i = 0; i < gameState.CurrentState.Persistent.PlayerCount; ++i) {
                if (gameState.CurrentState.Current.IsAI(i)) { continue; }
                // Example: a cattery with 3 cats and 3 costumes qualifies; one with 3 cats and 2
                // costumes does not.
                var cattery = gameState.CurrentState.Current.Players[i].Cattery;
                // A player with zero cats does not pass this check.
                if (cattery.Cats.Count > 0 && cattery.GetCardCount(CatCardData.CardType.costume) >= cattery.Cats.Count) {
                    Data.IsComplete = true;
                    // The first qualifying human player completes it, and the remaining players
                    // are not checked.
                    return Data.IsComplete;
                }
            }

            return false;
        }
    }

}

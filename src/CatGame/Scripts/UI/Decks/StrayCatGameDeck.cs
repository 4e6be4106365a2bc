/*
 * Shows how many cards remain in the stray deck of the current game state.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.UI.Decks
{
    public class StrayCatGameDeck : GameDeckUI
    {
        protected override string GetCounter()
        {
            return _gameStateManager.CurrentState.Current.StrayDeck.CardsRemaining.ToString();
        }
    }
}

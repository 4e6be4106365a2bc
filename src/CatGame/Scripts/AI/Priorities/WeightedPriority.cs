/*
 * Base for AI scoring rules: holds the fixed weight steps 3, 2, 1 and 0, plus helpers that read
 * turns left, deck progress and a player's cattery from the game state.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.AI.Priorities
{
    public abstract class WeightedPriority
    {
        public readonly int highPriority = 3;
        public readonly int medPriority = 2;
        public readonly int lowPriority = 1;
        public readonly int noPriority = 0;

        public abstract float GetWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex);

        protected int GetTurnsRemaining(GameStateManager gameState)
        {
            float cardsRemaining = gameState.CurrentState.Current.GridDeck.CardsRemaining;
            // Cards left divided by 3 and by the player count, truncated: 20 cards with 2 players
            // gives 3.
            return (int)(cardsRemaining / 3 / gameState.CurrentState.Persistent.PlayerCount);
        }

        protected float GetCardsRemaining(GameStateManager gameState)
        {
            float gridDeckInitial = gameState.CurrentState.Current.GridDeck.InitialSize;
            float gridDeckRemaining = gameState.CurrentState.Current.GridDeck.CardsRemaining;

            // Fraction from 1 with a full deck down to 0 when it is empty.
            return gridDeckRemaining / gridDeckInitial;
        }

        protected GameCattery GetPlayerCattery(GameStateManager gameState, int playerIndex)
        {
            return gameState.CurrentState.Current.Players[playerIndex].Cattery;
        }
    }
}

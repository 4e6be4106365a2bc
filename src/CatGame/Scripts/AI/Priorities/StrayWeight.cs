/*
 * Base class for stray scoring that looks only at the game state and a player, not at candidate
 * cards. Subclasses supply GetBaseWeight, and callers use GetWeight, which multiplies it by the
 * multiplier fixed at construction. GetPlayerCattery indexes the current state's Players by
 * playerIndex.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.AI.Priorities
{
    public abstract class StrayWeight
    {
        private float _multiplier;
        
        public abstract float GetBaseWeight(GameStateManager gameState, int playerIndex);

        public StrayWeight(float multiplier)
        {
            _multiplier = multiplier;
        }
        
        public float GetWeight(GameStateManager gameState, int playerIndex)
        {
            return GetBaseWeight(gameState, playerIndex) * _multiplier;
        }
        
        protected GameCattery GetPlayerCattery(GameStateManager gameState, int playerIndex)
        {
            return gameState.CurrentState.Current.Players[playerIndex].Cattery;
        }
    }
}

/*
 * Gives every stray the fixed base weight 0.5 regardless of game state, which
 * StrayWeight.GetWeight then scales by the multiplier.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.AI.Priorities
{
    public class StandardStrayWeight : StrayWeight
    {
        private float _weight = 0.5f;
        
        public StandardStrayWeight(float multiplier) : base(multiplier)
        {
        }

        public override float GetBaseWeight(GameStateManager gameState, int playerIndex)
        {
            return _weight;
        }
    }
}

/*
 * Scores candidate cards by how well they suit the special cats opponents own. It runs an inner
 * ObtainedCatsModifier with multiplier 1 for every player except playerIndex and sums the results,
 * so a higher value means the row serves opponents' cats more.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.AI.Priorities
{
    public class ObtainedCatsModifierDenyOthers: ScaledWeightedPriority
    {
        private ObtainedCatsModifier _catsModifier;
        
        public ObtainedCatsModifierDenyOthers(float startMultiplier, float finalMultiplier) : base(startMultiplier,
            finalMultiplier)
        {
            _catsModifier = new ObtainedCatsModifier(1f);
        }

        public ObtainedCatsModifierDenyOthers(float multiplier) : base(multiplier)
        {
            _catsModifier = new ObtainedCatsModifier(1f);
        }

        public override float GetBaseWeight(GameStateManager gameState, GameCard[] rowColCards, int playerIndex)
        {
            float priority = 0;
            for (int p = 0; p < gameState.CurrentState.Persistent.PlayerCount; p++)
            {
                if (p == playerIndex)
                    continue;

                priority += _catsModifier.GetWeight(gameState, rowColCards, p);
            }

            return priority;
        }
    }
}

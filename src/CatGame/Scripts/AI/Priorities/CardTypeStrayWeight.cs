/*
 * Scores a stray by how many cards of one type the player already holds. It starts at 0.5 and adds
 * 0.15 for each matching card in the cattery's AllCards, and StrayWeight.GetWeight then applies
 * the multiplier.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.AI.Priorities
{
    public class CardTypeStrayWeight : StrayWeight
    {
        private CatCardData.CardType _type;
        
        public CardTypeStrayWeight(CatCardData.CardType type, float multiplier) : base(multiplier)
        {
            _type = type;
        }

        public override float GetBaseWeight(GameStateManager gameState, int playerIndex)
        {
            GameCattery cattery = GetPlayerCattery(gameState, playerIndex);
            float weight = 0.5f;

            foreach (GameCatteryCard card in cattery.AllCards)
            {
                if (card.Data.Type == _type)
                {
                    // Example: three matching cards give 0.5 + 0.45 = 0.95.
                    weight += 0.15f;
                }
            }
            
            return weight;
        }
    }
}

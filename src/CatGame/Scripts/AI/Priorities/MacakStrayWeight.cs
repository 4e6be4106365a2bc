/*
 * Returns 1 when the player holds five or more catnip and 0.5 otherwise, before
 * StrayWeight.GetWeight applies the multiplier.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.AI.Priorities
{
    public class MacakStrayWeight : StrayWeight
    {
        public MacakStrayWeight(float multiplier) : base(multiplier)
        {
        }

        public override float GetBaseWeight(GameStateManager gameState, int playerIndex)
        {
            GameCattery cattery = GetPlayerCattery(gameState, playerIndex);
            if (cattery.GetItemCount(CatCardItemData.ItemType.catnip) > 4)
                return 1f;
            return 0.5f;
        }
    }
}

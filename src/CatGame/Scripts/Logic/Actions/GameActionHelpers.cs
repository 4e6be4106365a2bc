
/*
 * Reports whether a player's cattery holds two or more lostCat items, which is the whole test
 * CanPurchaseLostCat applies.
 */
namespace CatGame.Scripts.Logic.Actions
{
    public class GameActionHelpers
    {
        /// <summary>
        /// Purchase Lost Cat item
        /// </summary>
        public static bool CanPurchaseLostCat(GameState gameState, int playerIdx)
        {
            int lostCatCount = gameState.Current.Players[playerIdx].Cattery.GetItemCount(CatCardItemData.ItemType.lostCat);
            return lostCatCount >= 2;
        }
    }
}

namespace CatGame.Scripts.Logic
{
    /// <summary>
    /// A card component told when its card enters a cattery and when food is assigned or removed.
    /// </summary>
    public interface ICatCardEventHandler
    {
        void OnAddedToCattery(GameCatteryCard card, GameCattery cattery);
        void OnFoodAssigned(GameCatteryCard card, GameCattery cattery, CatCardFoodData.FoodType foodType);
        void OnFoodRemoved(GameCatteryCard card, GameCattery cattery);
    }
}

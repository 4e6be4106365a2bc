using UnityEngine.UI;

namespace CatGame.Scripts.Logic
{
    /// <summary>
    /// A card component that draws its card's food slots itself.
    /// </summary>
    public interface ICatFoodLayout
    {
        void UpdateCatteryFoodDisplay(GameCatteryCard card, Image[] foodImages, FoodIconImageData foodIcons);
        void UpdateGridFoodDisplay(GameCard card, Image[] foodImages, FoodIconImageData foodIcons);
        void UpdateCatteryDraggedIcon(GameCatteryCard card, CatCardFoodData.FoodType foodType, Image[] foodImages, FoodIconImageData foodIcons);
        /// <summary>
        /// Takes only the food type, so the dragged icon's slot cannot depend on the card.
        /// </summary>
        int GetCatteryDraggedIconIndex(CatCardFoodData.FoodType foodType);
        int GetCatteryFoodTargetIndex(Image[] foodImages, CatCardFoodData.FoodType foodType);
    }
}

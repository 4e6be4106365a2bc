/*
 * Shows a grid card's food requirement as one disabled icon per required unit, with no fed state;
 * cards with an ICatFoodLayout draw themselves instead.
 */
using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.UI.FoodRequirements
{
    public class GridFoodRequirementPanel : FoodRequirementPanel
    {
        /// <summary>
        /// Looked up on every access, so it reflects the current game state; Init and SetCatData
        /// must come before any display.
        /// </summary>
        private GameCard CatCard
        {
            get { return _gameState.CurrentState.Current.GetGameCardById(CatId); }
        }

        public void SetCatData(CardDataId catId)
        {
            CatId = catId;
            UpdateDisplay();
        }

        public override void UpdateDisplay()
        {
            ICatFoodLayout foodLayout = CatCard.Data.GetComponent<ICatFoodLayout>();
            if (foodLayout != null)
            {
                ClearIcons();
                foodLayout.UpdateGridFoodDisplay(CatCard, FoodImages, FoodIcons);
                return;
            }
            base.UpdateDisplay();
        }

        protected override int UpdateSprites(CatCardFoodData.FoodType foodType, int imageIndex)
        {
            if (!CatCard.IsCat) return imageIndex;
            // A cat with no requirements shows a single any-food icon and uses up no slots.
            if (CatCard.CatData.hasNoRequirements)
            {
                FoodImages[imageIndex].sprite = FoodIcons.anyFoodIcon;
                FoodImages[imageIndex].gameObject.SetActive(true);
                return imageIndex;
            }

            int reqCount = CatCard.GetFoodRequirement(foodType);
            for (int i = 1; i <= reqCount; i++)
            {
                int imageIdx = i + imageIndex - 1;
                // Grid cards show only the requirement, so every slot uses the Disabled sprite.
                FoodImages[imageIdx].sprite = FoodIcons.GetSprite(foodType, FoodIconImageData.Status.Disabled);
                FoodImages[imageIdx].gameObject.SetActive(true);
            }
            return imageIndex + reqCount;
        }
    }
}

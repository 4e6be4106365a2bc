/*
 * Base for panels that show a cat's food requirement as a row of image slots. Init stores the game
 * state and the layout group. UpdateDisplay hides every slot, then has the subclass fill slots for
 * tuna, meat and milk in that order, each call starting at the index the previous one returned.
 */
using DG.Tweening;
using CatGame.Scripts.Logic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace CatGame.Scripts.UI.FoodRequirements
{
    public abstract class FoodRequirementPanel : MonoBehaviour
    {
        [SerializeField][Required]
        protected FoodIconImageData FoodIcons;
        
        [SerializeField][Required]
        protected Image[] FoodImages;

        [SerializeField] [Required] protected float[] iconSpacings;
        
        public GameStateManager _gameState;
        protected HorizontalLayoutGroup _layout;

        protected CardDataId CatId;

        public virtual void PreInit()
        {
            
        }

        /// <summary>
        /// Must run before UpdateDisplay, which sets spacing on the cached layout group.
        /// </summary>
        public void Init(GameStateManager gameState)
        {
            _gameState = gameState;
            _layout = GetComponent<HorizontalLayoutGroup>();
        }
        
        public virtual void UpdateDisplay()
        {
            // Nothing is drawn until a cat id is set.
            if (CatId == null)
            {
                return;
            }

            ClearIcons();
            int index = 0;
            index = UpdateSprites(CatCardFoodData.FoodType.tuna, index);
            index = UpdateSprites(CatCardFoodData.FoodType.meat, index);
            index = UpdateSprites(CatCardFoodData.FoodType.milk, index);
            
            // Spacing is picked by the number of slots used, minus one; three slots use
            // iconSpacings[2]. It is left unchanged when no slot is used or the array is too
            // short.
            if (index > 0 && iconSpacings.Length >= index)
            {
                _layout.spacing = iconSpacings[index - 1];
            }
        }

        protected void ClearIcons()
        {
            // HIDE ALL IMAGES
            foreach (var img in FoodImages)
            {
                img.gameObject.SetActive(false);
            }
        }

        protected abstract int UpdateSprites(CatCardFoodData.FoodType foodType, int imageIndex);
    }
}

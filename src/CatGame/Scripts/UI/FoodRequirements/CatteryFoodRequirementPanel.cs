/*
 * Shows the food slots of one cat in a player's cattery and lets a human player take food back off
 * that cat by tapping a slot or by dragging it away. SetCatData looks up the card and an optional
 * ICatFoodLayout component. When that layout exists, it draws and positions the icons itself;
 * otherwise the base class runs its per-food-type pass through UpdateSprites. Tap and drag
 * messages arrive through HandleMessage, which stores the dragged slot before the drag callbacks
 * read it. Returning food flies an icon copy to the matching entry in the cattery food panel, has
 * the player's cattery reclaim one unit, and redraws the slots. PreInit creates one particle copy
 * per food image; until it runs, the satisfied effects are skipped.
 */
using System.Linq;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace CatGame.Scripts.UI.FoodRequirements
{
    public class CatteryFoodRequirementPanel : FoodRequirementPanel, IGameMessageHandler
    {
        /// <summary>
        /// Cloned under the template's own parent to make the icon that follows the pointer during
        /// a drag.
        /// </summary>
        [SerializeField]
        protected GameObject _dragDummyTemplate;

        [Inject]
        private CatSFXService _sfx;

        /// <summary>
        /// Prefab copied once per food slot in PreInit; the original itself is hidden.
        /// </summary>
        [SerializeField][Required]
        private ParticleSystem _satisfiedParticle = default;

        /// <summary>
        /// The player's food panel. Its children that carry a CatteryFoodItem are the fly-back
        /// targets, and its UpdateUI runs when each fly-back ends.
        /// </summary>
        [SerializeField][Required]
        private FoodPanel _catteryFoodPanel = default;
        /// <summary>
        /// Seat whose cattery holds the card; used for the card lookup, the computer-seat check and
        /// ReclaimFood.
        /// </summary>
        private int _playerIdx;

        /// <summary>
        /// Set by every begin-drag message, computer seats included, and read again when the drag
        /// ends.
        /// </summary>
        protected CatteryPreviewFoodItem _currentDragTarget;
        protected GameObject _activeDragDummy;
        /// <summary>
        /// True only between an OnBeginFoodDrag that created a dummy and the matching
        /// OnEndFoodDrag; the move and end handlers do nothing while it is false.
        /// </summary>
        private bool _dragging;
        private ICatFoodLayout _catFoodLayout;

        /// <summary>
        /// Same length and order as FoodImages, so slot i plays particle i.
        /// </summary>
        private ParticleSystem[] _satisfiedParticles;
        protected GameCatteryCard CatCard;

        public override void PreInit()
        {
            base.PreInit();
            
            // One particle copy per image slot, parented to this panel and kept inactive until a
            // slot fills.
            _satisfiedParticles = new ParticleSystem[FoodImages.Length];
            for (int i = 0; i < _satisfiedParticles.Length; i++)
            {
                _satisfiedParticles[i] = Instantiate(_satisfiedParticle, transform);
                _satisfiedParticles[i].gameObject.SetActive(false);
            }
            _satisfiedParticle.gameObject.SetActive(false);
        }

        public void SetCatData(CardDataId catId, int playerIdx)
        {
            CatId = catId;
            _playerIdx = playerIdx;
            // CatCard is captured once here, so SetCatData must be called again whenever the
            // cattery card object is replaced.
            CatCard = _gameState.CurrentState.Current.GetCatteryCardById(_playerIdx, CatId);
            // Null when the card data has no ICatFoodLayout component, which selects the default
            // slot drawing everywhere below.
            _catFoodLayout = CatCard.Data.GetComponent<ICatFoodLayout>();
            UpdateDisplay();
        }

        public override void UpdateDisplay()
        {
            // With a custom layout, the layout draws every slot, and the base tuna/meat/milk pass
            // and its spacing change are skipped.
            if (_catFoodLayout != null)
            {
                ClearIcons();
                _catFoodLayout.UpdateCatteryFoodDisplay(CatCard, FoodImages, FoodIcons);
                return;
            }

            base.UpdateDisplay();
        }

        protected override int UpdateSprites(CatCardFoodData.FoodType foodType, int imageIndex)
        {
            // Non-cat cards show nothing and use up no slots.
            if (!CatCard.IsCat) return imageIndex;

            // A cat with no requirements shows one any-food icon. The index is returned unchanged,
            // so each food type's pass writes that same slot.
            if (CatCard.CatData.hasNoRequirements)
            {
                FoodImages[imageIndex].sprite = FoodIcons.anyFoodIcon;
                FoodImages[imageIndex].gameObject.SetActive(true);
                return imageIndex;
            }

            int reqCount = CatCard.GetFoodRequirement(foodType);
            int currentCount = CatCard.GetFoodCount(foodType);
            bool isFull = CatCard.IsFull(foodType, true);
            int assigned = CatCard.GetWildFoodAssigned(foodType);

            // Each required unit gets a status. Example: requirement 3, count 1, wild assigned 1
            // gives slot 1 Normal (or Satisfied when isFull), slot 2 Wild because 1+1 ≥ 2, and
            // slot 3 Disabled.
            for (int i = 1; i <= reqCount; i++)
            {
                // Slots for this type follow those used by earlier types. For example, imageIndex
                // 2 with three units fills slots 2, 3 and 4.
                int imageIdx = i + imageIndex - 1;

                FoodIconImageData.Status status = isFull ? FoodIconImageData.Status.Satisfied : FoodIconImageData.Status.Normal;
                if (i > currentCount)
                {
                    if ((currentCount + assigned) >= i)
                    {
                        status = FoodIconImageData.Status.Wild;
                    }
                    else status = FoodIconImageData.Status.Disabled;
                }

                // The slot records its food type so that taps and drags on it know which food to
                // return.
                var targetItem = FoodImages[imageIdx].GetComponent<CatteryPreviewFoodItem>();
                if (targetItem != null)
                {
                    targetItem.foodType = foodType;
                }
                

                Sprite oldSprite = FoodImages[imageIdx].sprite;
                Sprite newSprite = FoodIcons.GetSprite(foodType, status);

                FoodImages[imageIdx].sprite = newSprite;
                if (!FoodImages[imageIdx].gameObject.activeInHierarchy)
                {
                    FoodImages[imageIdx].gameObject.SetActive(true);
                }

                // The slot punches only when its sprite really changes, not when it leaves the
                // Satisfied sprite and not when it becomes Disabled. Filling or wild-assigning a
                // slot animates; emptying it does not.
                if (oldSprite != newSprite
                    && oldSprite != FoodIcons.GetSprite(foodType, FoodIconImageData.Status.Satisfied)
                    && newSprite != FoodIcons.GetSprite(foodType, FoodIconImageData.Status.Disabled))
                {
                    UIUtils.TweenPunch(FoodImages[imageIdx].transform, 0.3f, 1.2f);
                    // The particle copies the slot's local position before it plays, so the burst
                    // appears on that slot.
                    if (isFull && _satisfiedParticles != null)
                    {
                        _satisfiedParticles[imageIdx].gameObject.SetActive(true);
                        _satisfiedParticles[imageIdx].transform.localPosition =
                            FoodImages[imageIdx].transform.localPosition;
                        _satisfiedParticles[imageIdx].Play();
                    }
                }
                
            }

            // Next free slot for the following food type.
            return imageIndex + reqCount;
        }

        public Vector3 GetFoodTargetPos(CatCardFoodData.FoodType foodType)
        {
            // Wild food targets the last fed slot across all types, and other types the last fed
            // slot of that type. A custom layout overrides both.
            int targetImgIdx = foodType == CatCardFoodData.FoodType.wild
                ? CatCard.GetLastFedIndex()
                : CatCard.GetLastFedIndexOf(foodType);

            if (_catFoodLayout != null)
            {
                targetImgIdx = _catFoodLayout.GetCatteryFoodTargetIndex(FoodImages, foodType);
            }

            return FoodImages[targetImgIdx].transform.position;
        }

        private void ReturnFood(CatteryPreviewFoodItem foodItem, bool shouldAnimate = true)
        {
            Debug.Log("RETURN THE FOOD");
            // A unit counts as wild when the item itself is wild or the type has wild food
            // assigned to it; then a wild unit is reclaimed instead of this type.
            bool isWildFood = foodItem.foodType == CatCardFoodData.FoodType.wild || CatCard.GetWildFoodAssigned(foodItem.foodType) != 0;
            int currentCount = CatCard.GetFoodCount(foodItem.foodType);
            // Stops when nothing can be taken back: a non-wild slot with no food of its type, or a
            // wild item with zero count. A typed slot with zero count but wild assigned still goes
            // on.
            if ((!isWildFood && currentCount == 0) || (foodItem.foodType == CatCardFoodData.FoodType.wild && currentCount == 0))
            {
                return; // Nothing to do!!
            }

            // Return the food to the player before updating any display info
            if (shouldAnimate)
            {
                // The copy is made before ReclaimFood and UpdateDisplay change the slots, keeping
                // the tapped item's world position.
                var dummyIcon = Instantiate(foodItem.gameObject, _catteryFoodPanel.transform.parent, true);
                int lastFedIndex = -1;
                if (_catFoodLayout != null)
                {
                    lastFedIndex = _catFoodLayout.GetCatteryFoodTargetIndex(FoodImages, foodItem.foodType);
                }
                else if (!isWildFood)
                {
                    lastFedIndex = CatCard.GetLastFedIndexOf(foodItem.foodType);
                }

                // Stays -1 for wild food without a custom layout, and the copy then starts where
                // the tapped item is.
                if (lastFedIndex >= 0)
                {
                    dummyIcon.transform.position = FoodImages[lastFedIndex].transform.position;
                }

                dummyIcon.GetComponent<Image>().sprite = FoodIcons.GetSprite(isWildFood ? CatCardFoodData.FoodType.wild : foodItem.foodType, FoodIconImageData.Status.Normal);

                var targetFoodIcon = GetFoodPanelIcon(foodItem.foodType);

                dummyIcon.transform.DOMove(targetFoodIcon.position, 0.2f)
                    .SetEase(Ease.OutQuad)
                    .OnComplete(() =>
                    {
                        Destroy(dummyIcon);
                        targetFoodIcon.DOKill();
                        UIUtils.TweenPunch(targetFoodIcon, 0.4f, 1.2f);
                        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.SelectCatteryFood);
                        _catteryFoodPanel.UpdateUI();
                    });
            }

            // The reclaim mirrors isWildFood, so wild-assigned food goes back as wild.
            var adjustedFoodType =
                (isWildFood ? CatCardFoodData.FoodType.wild : foodItem.foodType);
            _gameState.CurrentState.Current.Players[_playerIdx].Cattery.ReclaimFood(
                CatCard,
                adjustedFoodType, 1);
            UpdateDisplay();

            // Dirty way to get a reference to the parent preview.
            var preview = GetComponentInParent<CatteryCardPreview>();
            if (preview != null)
            {
                preview.OnFoodRemoved();   
            }
        }

        /// <summary>
        /// Fed count plus wild assigned must be above zero. At zero no dummy is made and _dragging
        /// stays false, so the move and end messages are ignored.
        /// </summary>
        public virtual void OnBeginFoodDrag(PointerEventData eventData)
        {
            int totalFood = CatCard.GetFoodCount(_currentDragTarget.foodType) + CatCard.GetWildFoodAssigned(_currentDragTarget.foodType);
            if (totalFood <= 0)
            {
                return;
            }

            _activeDragDummy = CreateDragDummy(_currentDragTarget.foodType);
            if (_catFoodLayout != null)
            {
                _catFoodLayout.UpdateCatteryDraggedIcon(CatCard, _currentDragTarget.foodType, FoodImages, FoodIcons);
            }
            else
            {
                // The slot at last-fed index of the type plus its wild count is dimmed, as though
                // it had already been taken, before any game state changes.
                int foodIdx = CatCard.GetLastFedIndexOf(_currentDragTarget.foodType) + CatCard.GetWildFoodAssigned(_currentDragTarget.foodType);
                FoodIconImageData.Status status = FoodIconImageData.Status.Disabled;
                FoodImages[foodIdx].sprite = FoodIcons.GetSprite(_currentDragTarget.foodType, status);
            }
            _dragging = true;
        }

        public virtual void OnFoodDrag(PointerEventData eventData)
        {
            if (!_dragging) return;

            if (_activeDragDummy == null)
            {
                return;
            }

            // Maps the screen pointer onto this panel's rectangle plane in world space, so the
            // dummy tracks the pointer.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out var globalMousePos);
            _activeDragDummy.transform.position = globalMousePos;
        }

        protected GameObject CreateDragDummy(CatCardFoodData.FoodType foodType)
        {
            var dummy = Instantiate(_dragDummyTemplate, _dragDummyTemplate.transform.parent);
            dummy.SetActive(true);
            // If the type has any wild food assigned, the dragged copy shows the panel's wild
            // sprite.
            bool isWildFood = CatCard.GetWildFoodAssigned(foodType) != 0;
            var sprite = (isWildFood
                ? _catteryFoodPanel.wildSprite
                : FoodIcons.GetSprite(foodType, FoodIconImageData.Status.Normal));

            var dummyIcon = dummy.GetComponent<Image>();
            dummyIcon.sprite = sprite;
            return dummy;
        }

        public void OnEndFoodDrag(PointerEventData eventData)
        {
            if (!_dragging) return;
            _dragging = false;

            // First sends the dummy back to the dimmed slot; UpdateDisplay on arrival undoes the
            // dimming. This is the outcome when the drop is rejected below.
            if (_activeDragDummy != null && _currentDragTarget != null)
            {
                // Same index as the slot dimmed in OnBeginFoodDrag; a custom layout supplies its
                // own.
                int lastFedIndex = CatCard.GetLastFedIndexOf(_currentDragTarget.foodType) + CatCard.GetWildFoodAssigned(_currentDragTarget.foodType);
                if (_catFoodLayout != null)
                {
                    lastFedIndex = _catFoodLayout.GetCatteryDraggedIconIndex(_currentDragTarget.foodType);
                }
                var dummy = _activeDragDummy;
                
                dummy.transform.DOMove(FoodImages[lastFedIndex].transform.position, 0.3f).SetEase(Ease.OutQuad)
                    .OnComplete(() =>
                    {
                        Destroy(dummy);
                        UpdateDisplay();
                    });
            }

            // Dropping over nothing keeps the food on the cat.
            var selectedGo = eventData.pointerCurrentRaycast.gameObject;
            if (selectedGo == null)
            {
                return;
            }
            
            var preview = selectedGo.GetComponentInParent<CatteryCardPreview>();
            // Dropping on part of a card preview keeps the food unless that object is in the
            // preview's ignored list. A drop outside any preview removes the food.
            if (preview != null && !preview.ignoredFoodDropTargets.Contains(selectedGo))
            {
                return;
            }

            bool isWildFood = CatCard.GetWildFoodAssigned(_currentDragTarget.foodType) != 0;
            var targetFoodIcon = GetFoodPanelIcon(isWildFood ? CatCardFoodData.FoodType.wild : _currentDragTarget.foodType);
            
            // The same dummy may already be tweening back to its slot. That tween is killed, so
            // the copy flies only to the panel.
            if (_activeDragDummy != null)
            {
                var dummy = _activeDragDummy;
                dummy.transform.DOKill();
                dummy.transform.DOMove(targetFoodIcon.position, 0.2f).SetEase(Ease.OutQuad)
                    .OnComplete(() =>
                    {
                        Destroy(dummy);
                        targetFoodIcon.DOKill();
                        UIUtils.TweenPunch(targetFoodIcon, 0.4f, 1.2f);
                        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.SelectCatteryFood);
                        _catteryFoodPanel.UpdateUI();
                    });
            }
            // shouldAnimate is false because the dragged dummy already flies to the panel.
            ReturnFood(_currentDragTarget, false);
        }

        /// <summary>
        /// Scans the panel's direct children. With wild food assigned it returns the wild entry,
        /// otherwise the entry of the same type. If none matches, it falls back to the panel
        /// itself.
        /// </summary>
        protected Transform GetFoodPanelIcon(CatCardFoodData.FoodType foodType)
        {
            bool isWildFood = CatCard.GetWildFoodAssigned(foodType) != 0;
            foreach (Transform foodItemTransform in _catteryFoodPanel.transform)
            {
                var foodItem = foodItemTransform.GetComponent<CatteryFoodItem>();
                if (foodItem == null)
                {
                    continue;
                }

                if ((isWildFood && foodItem.foodType == CatCardFoodData.FoodType.wild) || (!isWildFood && foodItem.foodType == foodType))
                {
                    return foodItem.transform;
                }
            }
            return _catteryFoodPanel.transform;
        }

        /// <summary>
        /// Returns true for the four cattery food messages and false for any other, leaving those
        /// to other handlers.
        /// </summary>
        public bool HandleMessage(IGameMessage msg)
        {
            switch (msg)
            {
                case TapFoodMsg foodMsg:
                    // Taps and drags return food only for human seats. The messages are still
                    // consumed for computer seats so they go no further.
                    if (!_gameState.CurrentState.Current.IsAI(_playerIdx))
                    {
                        ReturnFood(foodMsg.foodItem);
                    }
                    return true;
                case CatteryPreviewBeginFoodDragMsg beginDragMsg:
                    // Stored before the seat check, so the end handler has a target even for
                    // computer seats.
                    _currentDragTarget = beginDragMsg.foodItem;
                    if (!_gameState.CurrentState.Current.IsAI(_playerIdx))
                    {
                        OnBeginFoodDrag(beginDragMsg.eventData);
                    }
                    return true;
                // No seat check is needed here: for computer seats OnBeginFoodDrag never ran, so
                // _dragging is false.
                case CatteryPreviewOnFoodDragMsg onFoodDrag:
                    OnFoodDrag(onFoodDrag.eventData);
                    return true;
                case CatteryPreviewEndFoodDragMsg endFoodMsg:
                    OnEndFoodDrag(endFoodMsg.eventData);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only turns renderers on or off; the particle systems themselves keep their state.
        /// </summary>
        public void EnableParticleRendering(bool enabled)
        {
            if (_satisfiedParticles == null)
            {
                return;
            }

            foreach (ParticleSystem ps in _satisfiedParticles)
            {
                ps.GetComponent<ParticleSystemRenderer>().enabled = enabled;
            }
        }
    }
}

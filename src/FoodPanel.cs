/*
 * Shows one player's food counts for four food types and handles feeding cats by dragging or
 * tapping. CatteryFoodItem children send messages that HandleMessage routes, and it ignores them
 * all when the selected cattery is an AI player's. A drag begins with OnBeginFoodDrag, which
 * creates an icon dummy, OnFoodDrag moves it, and OnEndFoodDrag finds the cat under the pointer
 * and calls Cattery.AssignFood. A tap goes through CatteryUI.AssignFood with a callback. The drag
 * methods share _dragging, _currentDragTarget and _activeDragDummy. Mount must run before Update,
 * Flash or UpdateUI, because they use _foodItems.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using static UIUtils;


public class FoodPanel : MonoBehaviour, IGameMessageHandler
{
    /// <summary>
    /// Provided by Zenject injection and used for the selection and drag sound effects.
    /// </summary>
    [Inject] private CatSFXService _sfx;

    private CatteryUI _catteryUI;

    /* Fields */
    public bool interactable;

    /// <summary>
    /// True only between a successful OnBeginFoodDrag and the next OnEndFoodDrag or ForceStopDrag;
    /// OnFoodDrag and OnEndFoodDrag ignore input while it is false.
    /// </summary>
    protected bool _dragging;
    /// <summary>
    /// Cloned once for each drag or tap animation, under the template's own parent.
    /// </summary>
    [SerializeField] [Required] protected GameObject _dragDummyTemplate;
    /// <summary>
    /// Set by HandleMessage before OnBeginFoodDrag runs, so it holds the item even when the drag is
    /// then refused.
    /// </summary>
    protected CatteryFoodItem _currentDragTarget;
    protected GameObject _activeDragDummy;
    /// <summary>
    /// Each icon's local position is where that type's dummy appears, and each icon is the object
    /// that highlight tweens animate.
    /// </summary>
    [Header("Drag Icons")] public Image tunaIcon;
    public Image meatIcon;
    public Image milkIcon;
    public Image wildIcon;
    /// <summary>
    /// The sprite given to a drag dummy, chosen by food type.
    /// </summary>
    [Header("Food Sprites")] public Sprite tunaSprite;
    public Sprite meatSprite;
    public Sprite milkSprite;
    public Sprite wildSprite;

    /// <summary>
    /// The local Y positions that the panel tweens to in the grid and cattery views.
    /// </summary>
    private const int KGridViewY = -240;
    private const int KCatteryViewY = -342;
    
    /// <summary>
    /// Filled in child order by Mount. UpdateLabel indexes this array by the FoodType value, so the
    /// child order must match the enum order.
    /// </summary>
    private CatteryFoodItem[] _foodItems;
    protected GameStateManager _gameStateManager { get; private set; }
    /// <summary>
    /// Looked up again on every access, so it follows state changes and the index set by
    /// SwitchPlayer.
    /// </summary>
    protected GameCattery Cattery
    {
        get { return _gameStateManager.CurrentState.Current.Players[_playerIdx].Cattery; }
    }
    private int _playerIdx;
    
    /// <summary>
    /// Indexed by the Parents enum: Cattery is element 0 and Preview is element 1.
    /// </summary>
    [SerializeField] private Transform[] _parentTransforms;


    public void Mount(GameStateManager gameStateManager)
    {
        
        _gameStateManager = gameStateManager;
        _foodItems = GetComponentsInChildren<CatteryFoodItem>();
    }

    public void SetParent(Parents i_parent)
    {
        transform.SetParent(_parentTransforms[(int)i_parent]);
    }
    
    private void Start()
    {
        // Update reads CatteryVisible from this, so a CatteryUI must exist among the parents.
        _catteryUI = gameObject.GetInParent<CatteryUI>();
    }

    /// <summary>
    /// flashTime starts at zero, so the first frame with the cattery visible flashes at once; after
    /// that the gap is a random 8 to 15 seconds. The timer keeps counting while the cattery is
    /// hidden, so showing it after a long gap also flashes at once.
    /// </summary>
    float flashTimer = 0.0f;
    float flashTime;
    private void Update()
    {
        flashTimer += Time.deltaTime;
        if (_catteryUI.CatteryVisible && flashTimer >= flashTime)
        {
            Flash();
            flashTime = UnityEngine.Random.Range(8.0f, 15.0f);
            flashTimer = 0;
        }
    }

    void Flash()
    {
        // Each item's pulse starts 0.1 seconds after the previous one; for example, the item at
        // index 3 starts 0.3 seconds after the first.
        for (int i = 0; i < _foodItems.Length; i++)
        {
            UIUtils.TweenPulse(_foodItems[i].transform, 1.2f, 2, 0.3f).SetDelay(0.1f * i);
        }
    }


    protected Vector3 LocalPositionForItem(CatCardFoodData.FoodType foodType)
    {
        // Returns the drag icon's local position, which is used as a dummy's spawn point; an
        // unknown food type throws.
        switch (foodType)
        {
            case CatCardFoodData.FoodType.tuna:
                return tunaIcon.transform.localPosition;
            case CatCardFoodData.FoodType.meat:
                return meatIcon.transform.localPosition;
            case CatCardFoodData.FoodType.milk:
                return milkIcon.transform.localPosition;
            case CatCardFoodData.FoodType.wild:
                return wildIcon.transform.localPosition;
            default:
                throw new InvalidEnumArgumentException();
        }
    }


    public virtual int GetTotalRequiredFood(CatCardFoodData.FoodType foodType)
    {
        // Forwards to the current player's cattery.
        return Cattery.GetTotalRequiredFood(foodType);
    }

    public virtual void OnBeginFoodDrag(PointerEventData eventData)
    {
        // A drag starts only when the panel is interactable and the player has at least one of the
        // dragged food. Otherwise _dragging stays false, and the later move and end messages do
        // nothing.
        if (!interactable)
        {
            return;
        }

        if (GetFoodCount(_currentDragTarget.foodType) <= 0)
        {
            return;
        }

        _activeDragDummy = CreateDragDummy(_currentDragTarget.foodType);
        _dragging = true;

        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.SelectCatteryFood);
    }

    public virtual void OnFoodDrag(PointerEventData eventData)
    {
        if (!_dragging)
        {
            return;
        }

        // Converts the screen point to the panel's plane using the event's enter camera.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out Vector3 worldPos);
        if (_activeDragDummy != null)
        {
            _activeDragDummy.transform.position = worldPos;
        }
    }

    protected GameObject CreateDragDummy(CatCardFoodData.FoodType foodType)
    {
        // The clone is created inactive-safe and activated explicitly, because the template itself
        // may be inactive.
        GameObject dragDummy = Instantiate(_dragDummyTemplate, _dragDummyTemplate.transform.parent);
        dragDummy.SetActive(true);

        // Every valid food type overwrites this initial sprite, and an unknown type throws.
        Sprite spriteToUse = tunaIcon.sprite;
        switch (foodType)
        {
            case CatCardFoodData.FoodType.tuna:
                spriteToUse = tunaSprite;
                break;
            case CatCardFoodData.FoodType.meat:
                spriteToUse = meatSprite;
                break;
            case CatCardFoodData.FoodType.milk:
                spriteToUse = milkSprite;
                break;
            case CatCardFoodData.FoodType.wild:
                spriteToUse = wildSprite;
                break;
            default:
                throw new InvalidEnumArgumentException();
        }

        dragDummy.GetComponent<Image>().sprite = spriteToUse;
        dragDummy.transform.localPosition = LocalPositionForItem(foodType);
        return dragDummy;
    }
    
    private bool AICatterySelected()
    {
        return _gameStateManager.CurrentState.Current.IsAI(_playerIdx);
    }

    /* Event Handling */
    public bool HandleMessage(IGameMessage msg)
    {
        // Every message is reported as handled without any action, including types this panel does
        // not otherwise handle.
        if (AICatterySelected())
        {
            // Suppress drag events when this is the AI's Cattery
            return true;
        }

        {
            // Each block tests for one message type. The first match is handled and returns true;
            // anything unmatched returns false.
            var m = msg as CatteryBeginFoodDragMsg;
            if (m != null)
            {
                // Stored before the begin call so that later drag-end and ForceStopDrag calls know
                // which item the dummy returns to.
                _currentDragTarget = m.foodItem;
                OnBeginFoodDrag(m.eventData);
                return true;
            }
        }

        {
            var m = msg as CatteryOnFoodDragMsg;
            if (m != null)
            {
                OnFoodDrag(m.eventData);
                return true;
            }
        }

        {
            var m = msg as CatteryEndFoodDragMsg;
            if (m != null)
            {
                OnEndFoodDrag(m.eventData);
                return true;
            }
        }

        {
            var m = msg as CatteryTapFoodMsg;
            if (m != null)
            {
                OnFoodTapped(m.foodItem);
                return true;
            }
        }

        return false;
    }

    /* Update Functions */
    public void SwitchPlayer(int playerIdx)
    {
        // Switching the cattery refreshes the counts and cancels any drag in progress. Because
        // ForceStopDrag clears _dragging, the pending drag end then does nothing and cannot feed a
        // cat in the new player's cattery.
        _playerIdx = playerIdx;
        UpdateUI();

        if (_dragging)
        {
            ForceStopDrag();
        }
    }

    public void UpdateUI()
    {
        for (int i = 0; i < _foodItems.Length; ++i)
        {
            _foodItems[i].DoUpdate(this);
        }
    }

    public void UpdateLabel(CatCardFoodData.FoodType foodType)
    {
        // Indexes _foodItems by the enum value, for example tuna uses the first food item.
        _foodItems[(int)foodType].DoUpdate(this);
    }

    /* Wiggle / Noti */

    public void HighlightFoodCount(CatCardFoodData.FoodType foodType, bool highlightInteract)
    {
        Transform toPulse = tunaIcon.transform;
        switch (foodType)
        {
            case CatCardFoodData.FoodType.tuna:
                toPulse = tunaIcon.transform;
                break;
            case CatCardFoodData.FoodType.meat:
                toPulse = meatIcon.transform;
                break;
            case CatCardFoodData.FoodType.milk:
                toPulse = milkIcon.transform;
                break;
            case CatCardFoodData.FoodType.wild:
                toPulse = wildIcon.transform;
                break;
            default:
                throw new InvalidEnumArgumentException();
        }

        // An interactive highlight pulses the icon and a non-interactive one shakes it;
        // StopHighlightFoodCount ends either one.
        if (highlightInteract)
        {
            TweenPulse(toPulse, 1.1f, -1, 0.5f);
        }
        else
        {
            TweenShake(toPulse, 2.0f, 4.0f, 30, true);
        }
    }

    public void StopHighlightFoodCount()
    {
        // Killing the tweens leaves the icons at mid-tween scale and rotation, so the lines after
        // this ease them back to scale 1 and zero rotation over 0.1 seconds.
        tunaIcon.transform.DOKill();
        meatIcon.transform.DOKill();
        milkIcon.transform.DOKill();
        wildIcon.transform.DOKill();

        tunaIcon.transform.DOScale(1, 0.1f);
        meatIcon.transform.DOScale(1, 0.1f);
        milkIcon.transform.DOScale(1, 0.1f);
        wildIcon.transform.DOScale(1, 0.1f);

        tunaIcon.transform.DOLocalRotate(Vector3.zero, 0.1f);
        meatIcon.transform.DOLocalRotate(Vector3.zero, 0.1f);
        milkIcon.transform.DOLocalRotate(Vector3.zero, 0.1f);
        wildIcon.transform.DOLocalRotate(Vector3.zero, 0.1f);
    }

    /// <summary>
    /// interactable changes at once rather than when the 0.5-second move ends, so drags are refused
    /// from the moment this is called. TransitionCatteryView turns them back on.
    /// </summary>
    public void TransitionGridView()
    {
        transform.DOLocalMoveY(KGridViewY, 0.5f).SetEase(Ease.OutCubic);
        interactable = false;
    }

    public void TransitionCatteryView()
    {
        transform.DOLocalMoveY(KCatteryViewY, 0.5f).SetEase(Ease.OutCubic);
        interactable = true;
    }

    public int GetFoodCount(CatCardFoodData.FoodType foodType)
    {
        return Cattery.GetFoodCount(foodType);
    }

    private void ForceStopDrag()
    {
        // Sends the dummy back to its item and destroys it when the tween ends, without feeding
        // anything.
        if (_activeDragDummy != null && _currentDragTarget != null)
        {
            GameObject dummy = _activeDragDummy;
            dummy.transform.DOMove(_currentDragTarget.transform.position, 0.3f)
                .SetEase(Ease.OutQuad)
                .OnComplete(() =>
                {
                    Destroy(dummy);
                });
        }

        _dragging = false;
    }

    public enum Parents { Cattery, Preview }

    /// <summary>
    /// Ends a drag: the dummy is animated back, the cat under the pointer is found, food is
    /// assigned, and views and events are updated when that succeeds.
    /// </summary>
    public void OnEndFoodDrag(PointerEventData eventData)
    {
        if (!_dragging)
        {
            return;
        }
        // Cleared first, so a repeated end call returns early.
        _dragging = false;

        // The return animation always starts. When feeding then succeeds, the code below kills it
        // and destroys the dummy at once.
        if (_activeDragDummy != null && _currentDragTarget != null)
        {
            GameObject dummy = _activeDragDummy;
            dummy.transform.DOMove(_currentDragTarget.transform.position, 0.3f)
                .SetEase(Ease.OutQuad)
                .OnComplete(() =>
                {
                    Destroy(dummy);
                });
        }

        // Cannot complete enumeration to fed because there was no target
        GameObject target = eventData.pointerCurrentRaycast.gameObject;
        if (target == null)
        {
            return;
        }

        CatCardData catToFeed = null;

        // A cat in the cattery view is found through its CatteryCat parent.
        CatteryCat catteryCat = target.GetComponentInParent<CatteryCat>();
        if (catteryCat != null)
        {
            catToFeed = catteryCat.CardData;
        }

        CatteryCardPreview previewCat = target.GetComponentInParent<CatteryCardPreview>();
        // A preview cat overrides any cattery cat found above. A hit on one of the preview's
        // ignoredFoodDropTargets is not used, so the result falls back to the cattery cat or to
        // nothing.
        if (previewCat != null && !previewCat.ignoredFoodDropTargets.Contains(target))
        {
            catToFeed = previewCat.CardData;
        }

        if (catToFeed == null)
        {
            return;
        }

        // The card is looked up by the card data's Id in the current player's cattery.
        GameCatteryCard gameCatteryCard = Cattery.GetCardById(catToFeed.Id);

        if (_currentDragTarget != null && _activeDragDummy != null)
        {
            // When AssignFood returns false, nothing more happens and the dummy finishes its
            // return animation.
            if (Cattery.AssignFood(gameCatteryCard, _currentDragTarget.foodType))
            {
                UpdateLabel(_currentDragTarget.foodType);
                _catteryUI.UpdateLabels();
                _catteryUI.UpdateScoreLabel();

                // Killing the return tween stops its OnComplete, so the dummy is destroyed here
                // instead of flying back first.
                _activeDragDummy.transform.DOKill();
                Destroy(_activeDragDummy);

                if (catteryCat != null)
                {
                    catteryCat.OnFoodAssigned();
                }

                if (previewCat != null)
                {
                    previewCat.OnFoodAssigned();
                }

                // CatFedEvent is raised only after a successful assignment.
                GameEventHandler.TriggerEvent(new CatFedEvent
                {
                    cat = gameCatteryCard,
                });
            }
        }
    }

    public void OnFoodTapped(CatteryFoodItem item)
    {
        // Taps with none of the food left do nothing; which cat gets the food is decided inside
        // CatteryUI.AssignFood, which calls back with the chosen preview.
        if (GetFoodCount(item.foodType) <= 0)
        {
            return;
        }

        _catteryUI.AssignFood(item, (CatteryCardPreview cardPreview) =>
        {
            TweenPunch(item.transform, 0.4f, 1.2f);
            _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.SelectCatteryFood);
            // The item's own label updates at once. The preview and cattery labels wait until the
            // dummy reaches the preview's food target 0.2 seconds later, while CatFedEvent fires
            // before it arrives.
            UpdateLabel(item.foodType);

            GameEventHandler.TriggerEvent(new CatFedEvent
            {
                cat = cardPreview.CatteryCard,
            });

            GameObject dragDummy = CreateDragDummy(item.foodType);
            dragDummy.transform.DOMove(cardPreview.FoodRequirementsPanel.GetFoodTargetPos(item.foodType), 0.2f)
                .SetEase(Ease.OutQuad)
                .OnComplete(() =>
                {
                    Destroy(dragDummy);

                    cardPreview.OnFoodAssigned();
                    _catteryUI.UpdateLabels();
                    _catteryUI.UpdateScoreLabel();
                });
        });
    }
}

/*
 * A food button in the cattery food panel that does not act on input itself. It sends drag and tap
 * messages through GameMessage.SendMsgUp, and FoodPanel.HandleMessage handles those message types.
 * DoUpdate refreshes its count label from a FoodPanel.
 */
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class CatteryFoodItem : MonoBehaviour,
    IBeginDragHandler,
    IDragHandler,
    IEndDragHandler,
    IPointerClickHandler
{
    /* Fields */
    public CatCardFoodData.FoodType foodType;
    /// <summary>
    /// Shows how many of this item's food type the current cattery holds.
    /// </summary>
    [SerializeField] [Required] private TextMeshProUGUI _foodCount;

    /* Messages */
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Passes the pointer event so that the receiver can create and place a drag dummy.
        GameMessage.SendMsgUp(gameObject, new CatteryBeginFoodDragMsg()
        {
            foodItem = this,
            eventData = eventData,
        });
    }

    public void OnDrag(PointerEventData eventData)
    {
        GameMessage.SendMsgUp(gameObject, new CatteryOnFoodDragMsg()
        {
            foodItem = this,
            eventData = eventData,
        });
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // FoodPanel reads the raycast target from this event to decide which cat, if any, gets the
        // food.
        GameMessage.SendMsgUp(gameObject, new CatteryEndFoodDragMsg()
        {
            foodItem = this,
            eventData = eventData,
        });
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A tap message carries only the item, because FoodPanel.OnFoodTapped needs nothing but
        // its food type.
        GameMessage.SendMsgUp(gameObject, new CatteryTapFoodMsg()
        {
            foodItem = this,
        });
    }

    /* Manipulation */
    public void DoUpdate(FoodPanel foodPanel)
    {
        // The count is read from the panel's cattery, so after SwitchPlayer the label shows the
        // newly selected player's food.
        _foodCount.text = foodPanel.GetFoodCount(foodType).ToString();
    }
}

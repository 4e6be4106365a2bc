/*
 * A food item shown inside the cat preview that, like CatteryFoodItem, forwards input as messages
 * through GameMessage.SendMsgUp. It has no count label and sends TapFoodMsg for taps and
 * preview-specific message types for drags, so it does not use the cattery message classes.
 */
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using CatGame.Scripts.UI.FoodRequirements;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine.EventSystems;

using UnityEngine;
using UnityEngine.UI;

public class CatteryPreviewFoodItem : MonoBehaviour,
    IPointerClickHandler,
    IBeginDragHandler,
    IEndDragHandler,
    IDragHandler
{
    /* Fields */
    public CatCardFoodData.FoodType foodType;

    /* Game Messages */
    public void OnPointerClick(PointerEventData eventData)
    {
        GameMessage.SendMsgUp(gameObject, new TapFoodMsg()
        {
            foodItem = this,
        });
    }

    /// <summary>
    /// Each drag message carries the pointer event along with the item, so the receiver can follow
    /// the pointer and find where the drop lands.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        GameMessage.SendMsgUp(gameObject, new CatteryPreviewBeginFoodDragMsg()
        {
            foodItem = this,
            eventData = eventData,
        });
    }

    public void OnDrag(PointerEventData eventData)
    {
        GameMessage.SendMsgUp(gameObject, new CatteryPreviewOnFoodDragMsg()
        {
            foodItem = this,
            eventData = eventData,
        });
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GameMessage.SendMsgUp(gameObject, new CatteryPreviewEndFoodDragMsg()
        {
            foodItem = this,
            eventData = eventData,
        });
    }
}

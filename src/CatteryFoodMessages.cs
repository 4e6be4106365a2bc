/*
 * Message payloads for drag start, drag move, drag end and tap on a cattery food item. The three
 * drag messages also carry the pointer event.
 */
using UnityEngine.EventSystems;

public class CatteryBeginFoodDragMsg : IGameMessage
{
    public CatteryFoodItem foodItem;
    public PointerEventData eventData;
}

public class CatteryOnFoodDragMsg : IGameMessage
{
    public CatteryFoodItem foodItem;
    public PointerEventData eventData;
}

public class CatteryEndFoodDragMsg : IGameMessage
{
    public CatteryFoodItem foodItem;
    public PointerEventData eventData;
}

public class CatteryTapFoodMsg : IGameMessage
{
    public CatteryFoodItem foodItem;
}

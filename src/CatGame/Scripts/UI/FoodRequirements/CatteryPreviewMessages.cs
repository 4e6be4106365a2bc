/*
 * Message types that carry a cattery preview food item. One is for a tap, and three are for the
 * start, middle and end of a drag; the drag messages also carry the pointer event that caused
 * them.
 */
using UnityEngine.EventSystems;

namespace CatGame.Scripts.UI.FoodRequirements
{
    public class TapFoodMsg : IGameMessage
    {
        public CatteryPreviewFoodItem foodItem;
    }

    public class CatteryPreviewBeginFoodDragMsg : IGameMessage
    {
        public CatteryPreviewFoodItem foodItem;
        public PointerEventData eventData;
    }

    public class CatteryPreviewOnFoodDragMsg : IGameMessage
    {
        public CatteryPreviewFoodItem foodItem;
        public PointerEventData eventData;
    }

    public class CatteryPreviewEndFoodDragMsg : IGameMessage
    {
        public CatteryPreviewFoodItem foodItem;
        public PointerEventData eventData;
    }
}

/*
 * Listens for pointer clicks on this object and picks out multi-clicks, where the event's click
 * count is above one.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace AiUnity.Common.LogUI.Scripts
{
    public class DoubleClickEvent : MonoBehaviour, IPointerClickHandler
    {

        public UnityEvent doubleClickEvent;
        public void OnPointerClick( PointerEventData eventData )
        {
            if( eventData.clickCount > 1 )
            {
            }
        }
    }
}

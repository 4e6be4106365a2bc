/*
 * Brings this panel in front of its siblings when pressed: the last sibling slot draws on top
 * within its parent.
 */
using Shared.Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace AiUnity.Common.LogUI.Scripts
{

    public class FocusPanel : MonoBehaviour, IPointerDownHandler
    {
        private RectTransform panel;

        private void Awake()
        {
            panel = GetComponent<RectTransform>();
        }

        public void OnPointerDown(PointerEventData data)
        {
            panel.SetAsLastSibling();
        }
    }
}

/*
 * On a pointer click, sends a NavigateBack message up the hierarchy from this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Shared.Scenes.HelpService
{
	public class FAQBackNav : MonoBehaviour, IPointerClickHandler
	{
		public void OnPointerClick(PointerEventData eventData)
		{
			GameMessage.SendMsgUp(gameObject, new NavigateBack());
		}
	}
}

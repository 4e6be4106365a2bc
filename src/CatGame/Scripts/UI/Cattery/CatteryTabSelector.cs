/*
 * Turns a pointer click on this object into a SelectPlayer message carrying its inspector-set
 * index, 0 to 3.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CatGame.Scripts.UI.Cattery
{
	public class CatteryTabSelector : MonoBehaviour, IPointerClickHandler
	{
		[SerializeField, Range(0, 3)] int _playerIndex = 0;

		public void OnPointerClick(PointerEventData eventData)
		{
			GameMessage.SendMsgUp(gameObject, new SelectPlayer(_playerIndex));
		}
	}
}

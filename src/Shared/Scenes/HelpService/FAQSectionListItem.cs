/*
 * A list row for one FAQ section. SetData shows the section name, Show and Hide toggle the
 * GameObject, and a click sends SelectSection with this row's Index up the hierarchy.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using Shared.Scripts.UI;

namespace Shared.Scenes.HelpService
{
	public class FAQSectionListItem : MonoBehaviour, IShowable, ISetData<FAQSectionData>, IPointerClickHandler, IIndexable
	{
		[SerializeField] private TMP_Text _text;

		#region event system

		public void OnPointerClick(PointerEventData eventData)
		{
			// Index must equal the section's position in the sections list, because FAQCarousel
			// indexes that list with it.
			GameMessage.SendMsgUp(gameObject, new SelectSection(Index));
		}

		#endregion

		#region IShowable implementation

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		#endregion

		#region ISetData implementation

		public void SetData(FAQSectionData section)
		{
			_text.text = section.name;
		}

		#endregion

		#region IIndexable implementation

		public int Index { get; set; }

		#endregion
	}
}

/*
 * A list row for one FAQ question. SetData shows the title, Show and Hide toggle the GameObject,
 * and a click sends SelectFAQ with this row's Index up the hierarchy.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Shared.Scripts.UI;

namespace Shared.Scenes.HelpService
{
	public class FAQListItem : MonoBehaviour, ISetData<FAQData>, IShowable, IPointerClickHandler, IIndexable
	{
		[SerializeField] private TMP_Text _faqTitle;

		#region event system

		public void OnPointerClick(PointerEventData eventData)
		{
			// Index must equal the question's position in its section's faqs list, because
			// FAQCarousel indexes that list with it.
			GameMessage.SendMsgUp(gameObject, new SelectFAQ(Index));
		}

		public void SetData(FAQData data)
		{
			_faqTitle.text = data.title;
		}

		#endregion

		#region IShowable implementation

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		#endregion

		#region IIndexable implementation

		public int Index { get; set; }

		#endregion
	}
}

/*
 * Shows the questions of one FAQ section. Init builds a list manager from a template row and hides
 * it; SetData passes the section's faqs to that list.
 */
using UnityEngine;
using Shared.Scripts.UI;

namespace Shared.Scenes.HelpService.FAQPanels
{
	public class SectionPanel : FAQPanel<FAQSectionData>
	{
		[SerializeField] private FAQListItem _template;

		private UIListManager<FAQListItem, FAQData> _list;

		public void Init()
		{
			_list = UIListManager<FAQListItem, FAQData>.Create(_template);

			_template.Hide();
		}

		public override void SetData(FAQSectionData data)
		{
			_list.SetData(data.faqs);
		}
	}
}

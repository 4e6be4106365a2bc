/*
 * Shows the list of FAQ sections. Init builds a list manager from a template row and hides the
 * template; SetData then passes the sections to that list, so Init must run first.
 */
using UnityEngine;
using Shared.Scripts.UI;

namespace Shared.Scenes.HelpService.FAQPanels
{
	public class MainPanel : FAQPanel<FAQAllData>
	{
		[SerializeField] private FAQSectionListItem _template;

		private UIListManager<FAQSectionListItem, FAQSectionData> _list;

		public void Init()
		{
			_list = UIListManager<FAQSectionListItem, FAQSectionData>.Create(_template);

			_template.Hide();
		}

		public override void SetData(FAQAllData data)
		{
			_list.SetData(data.sections);
		}
	}
}

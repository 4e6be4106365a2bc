/*
 * Plain data for the help FAQ: a list of sections, each with a name and its questions, each
 * question with a title, content and image name.
 */
using System.Collections.Generic;

namespace Shared.Scenes.HelpService
{
	public class FAQData
	{
		public string title;
		public string content;
		public string image;
	}

	public class FAQSectionData
	{
		public string name;
		public List<FAQData> faqs;
	}

	public class FAQAllData
	{
		public List<FAQSectionData> sections;
	}
}

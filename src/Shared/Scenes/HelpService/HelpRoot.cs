/*
 * Supplies a fixed, in-code set of FAQ sections to a carousel when the scene starts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shared.Scenes.HelpService
{
	public class HelpRoot : SceneRoot
	{
		[SerializeField]
		private FAQCarousel _carousel = null;

		/// <summary>
		/// Two sections, Gameplay with two entries and Cattery with three, where each entry carries
		/// a title, content and an image name.
		/// </summary>
		private readonly FAQAllData data = new FAQAllData
		{
			sections = new List<FAQSectionData>
			{
				new FAQSectionData
				{
					name = "Gameplay",
					faqs = new List<FAQData>
					{
						new FAQData { title = "Old Lady", content = "Likes Cats", image = "bunny" },
						new FAQData { title = "Why can't I select this row?", content = "Because the cat token.", image = "cow" }
					}
				},
				new FAQSectionData
				{
					name = "Cattery",
					faqs = new List<FAQData>
					{
						new FAQData { title = "Feeding time", content = "Feed cats their food", image = "cow" },
						new FAQData { title = "Play time", content = "Give cats their food", image = "mouse" },
						new FAQData { title = "Party time", content = "Dress your cats up in nice clothes", image = "bunny" },
					}
				}
			},
		};
		protected override void Go()
		{
			// The field is assigned once, so every call passes the same instance.
			_carousel.Init(data);
		}
	}
}

/*
 * Drives a three-panel FAQ carousel: the list of sections, one section's questions, and one
 * question's answer. Init must run first. It gives each panel the container width, fills the main
 * panel and snaps all panels into place. After that, messages bubbling up from list rows and back
 * controls choose the data for the next panel and slide the row one step forward or back.
 * Positions are relative to the current index, so the selected panel sits at x = 0.
 */
using UnityEngine;
using Shared.Scenes.HelpService.FAQPanels;

namespace Shared.Scenes.HelpService
{
	public class SelectSection : IGameMessage
	{
		public int Index;
		public SelectSection(int index)
		{
			Index = index;
		}
	}

	public class SelectFAQ : IGameMessage
	{
		public int Index;

		public SelectFAQ(int index)
		{
			Index = index;
		}
	}

	public class NavigateBack : IGameMessage {}

	public class FAQCarousel : MonoBehaviour, IGameMessageHandler
	{
		[SerializeField] private MainPanel _mainPanel;
		[SerializeField] private SectionPanel _sectionPanel;
		[SerializeField] private QuestionPanel _questionPanel;
		[SerializeField] private RectTransform _panelContainer;

		private CarouselPanel[] _panels;
		private FAQAllData _data;

		/// <summary>
		/// 0 is the main panel, 1 the section panel and 2 the question panel, matching the order of
		/// _panels built in Init.
		/// </summary>
		private int _currentPanelIdx;
		private int _currentSectionIdx;
		private int _currentFAQIdx;

		private int _panelCount
		{
			get
			{
				return _panels.Length;
			}
		}

		private float _panelWidth
		{
			get
			{
				return _panelContainer.rect.width;
			}
		}

		private void UpdatePanelPositions(float tweenTime) 
		{
			for (int i = 0; i < _panelCount; i++)
			{
				// Each panel is offset from the current one. With current index 1, panels 0, 1 and
				// 2 go to slots -1, 0 and 1.
				_panels[i].SetPositionIdx(i - _currentPanelIdx, tweenTime);
			}
		}

		private void SelectPanel(int panelIdx)
		{
			_currentPanelIdx = panelIdx;

			// Make all panels visible
			for (int i = 0; i < _panelCount; i++)
			{
				_panels[i].SetVisible(true);
			}

			UpdatePanelPositions(0);
		}

		// moves carousel to selected panel
		public void SwitchToPanel(int panelIdx)
		{
			var diff = panelIdx - _currentPanelIdx;

			// Same panel so return; 
			if(diff == 0)
			{
				return;
			}

			var tweenTimePerPanel = 0.3f;
			// Duration grows with the number of panels crossed; going from 0 to 2 takes 0.6 s. The
			// index is stored before positions are updated, so they are computed from the new
			// panel.
			var tweenTime = tweenTimePerPanel * System.Math.Abs(diff);

			_currentPanelIdx = panelIdx;
			UpdatePanelPositions(tweenTime);
		}

		/// <summary>
		/// Init the FAQ Carousel
		/// </summary>
		public void Init(FAQAllData data)
		{
			_data = data;

			// Get all panels
			_panels = new CarouselPanel[]{ _mainPanel, _sectionPanel, _questionPanel };

			// Init positions
			for (int i = 0; i < _panelCount; i++)
			{
				var panel = _panels[i];
				panel.Init(_panelWidth);
			}

			_mainPanel.Init();
			_sectionPanel.Init();
			_questionPanel.Init();

			// Set initial data
			_mainPanel.SetData(_data);

			// Select all panels and set positions
			SelectPanel(0);
		}

		// get messages
		public bool HandleMessage(IGameMessage msg)
		{
			// section messages
			var selectSection = msg as SelectSection;
			if(selectSection != null)
			{
				// Go to selected section
				_currentSectionIdx = selectSection.Index;

				// The stored section index is what a later SelectFAQ uses to find its question
				// within this section.
				_sectionPanel.SetData(_data.sections[selectSection.Index]);

				SwitchToPanel(_currentPanelIdx + 1);

				return true;
			}

			// question messages
			var selectFAQ = msg as SelectFAQ;
			if(selectFAQ != null)
			{
				// Go to selected question
				_currentFAQIdx = selectFAQ.Index;

				// Looks the question up in the section chosen by the last SelectSection, so a
				// section must have been selected first.
				_questionPanel.SetData(_data.sections[_currentSectionIdx].faqs[_currentFAQIdx]);

				SwitchToPanel(_currentPanelIdx + 1);

				return true;
			}

			// back messages
			var navigateBack = msg as NavigateBack;
			if(navigateBack != null)
			{
				// Slides back one panel. The stored section and question indices are left as they
				// were.
				SwitchToPanel(_currentPanelIdx - 1);

				return true;
			}

			// Any other message type is left unhandled here.
			return false;
		}
	}
}

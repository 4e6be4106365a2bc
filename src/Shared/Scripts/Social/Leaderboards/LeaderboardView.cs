/*
 * Presents a scrolling leaderboard built from LeaderboardPage clones. Init refreshes the localised
 * texts, hides the template, creates a page for page 0 and subscribes to scroll changes; Show then
 * activates the view and refreshes every page. Scrolling past the bottom appends one page, built
 * from the last page's next data source. A page is added only once that source has finished
 * loading, so pages are fetched one at a time.
 */
using System.Collections.Generic;
using AiUnity.Common.Attributes;
using Shared.Scripts.Services.pribevex;
using UnityEngine;

namespace Shared.Scripts.Social.Leaderboards {
	public class LeaderboardView : MonoBehaviour, IGameMessageHandler {
		[SerializeField] private LeaderboardPage templatePage;
		[SerializeField, Required] private UnityEngine.UI.CustomScrollRect _scrollRect;

		/// <summary>
		/// The shown code adds the same pages to both lists.
		/// </summary>
		private readonly List<LeaderboardPage> _activePages = new List<LeaderboardPage>();
		private readonly List<LeaderboardPage> _pages = new List<LeaderboardPage>();

		private void OnScrollTop() {
		}
		
		private void OnScrollBottom() {
			// Needs Init to have added a page; with an empty list this index would be -1.
			var lastPage = _activePages[_activePages.Count - 1];
			var dataSource = lastPage.GetDataSource();
			if (dataSource.CurrentStatus == LeaderboardPageDataSource.Status.Loaded) {
				var nextDataSource = dataSource.CreateNextDataSource();
				if(nextDataSource != null) {
					//This will cancel inertial momentum so that it doesn't jump to the far end of the scroll bar immediately
					//This way, if there are multiple pages to grab, they can grab them one at a time
					_scrollRect.velocity = Vector2.zero;

					var newPage = Instantiate(templatePage, templatePage.transform.parent);
					newPage.SetDataSource(nextDataSource);
					newPage.Show();
					_pages.Add(newPage);
					_activePages.Add(newPage);
				}
			}
		}

		private void OnScroll(Vector2 scrollPosition) {
			// A normalized position below 0 means the content has been pulled past its bottom
			// edge, for example -0.05.
			if(_scrollRect.verticalNormalizedPosition < 0.0f) {
				OnScrollBottom();
			}

			if(_scrollRect.verticalNormalizedPosition > 1.0f) {
				OnScrollTop();
			}
		}
		
		public void Init(INBSService nbs) {
			var texts = GetComponentsInChildren<TextLocalizer>(true);
			foreach(var text in texts) {
				text.UpdateText();
			}			
				
			templatePage.Hide();

			var firstDataSource = LeaderboardPageDataSource.CreateWithPage(nbs, 0);
			var firstPage = Instantiate(templatePage, templatePage.transform.parent);
			firstPage.SetDataSource(firstDataSource);
			_pages.Add(firstPage);
			_activePages.Add(firstPage);
			
			_scrollRect.onValueChanged.AddListener(OnScroll);
		}

		public void Show() {
			gameObject.SetActive(true);
			foreach(var page in _pages) {
				page.Show();
			}
		}

		/// <summary>
		/// Claims PageHeightChanged without acting on it; any other message returns false.
		/// </summary>
		public bool HandleMessage(IGameMessage msg) {
			switch(msg) {
				case LeaderboardPage.PageHeightChanged changed: {
					return true;
				}
			}
			return false;
		}
	}
}

/*
 * One page of leaderboard rows backed by a LeaderboardPageDataSource. Show activates the page and
 * starts RefreshRoutine. That routine shows the loader, waits for the data source to load,
 * replaces earlier row clones with fresh copies of the entry template, and sends a
 * PageHeightChanged message up the hierarchy. SetDataSource must come before Show; otherwise the
 * refresh logs a warning and stops with the loader still showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Shared.Scripts.Services.pribevex.Requests.Leaderboard;
using UnityEngine;

namespace Shared.Scripts.Social.Leaderboards {
	public class LeaderboardPage : MonoBehaviour {
		public class PageHeightChanged : IGameMessage {
			public readonly float ChangeInHeight;
			public readonly LeaderboardPage Page;

			/// <summary>
			/// Unity's bool check on the page rejects a destroyed page as well as null.
			/// </summary>
			public PageHeightChanged(LeaderboardPage page, float changeInHeight) {
				if(!page)
					throw new ArgumentNullException(nameof(page));

				ChangeInHeight = changeInHeight;
				Page = page;
			}
		}
		
		[SerializeField] private LeaderboardLoader _loader;
		[SerializeField] private LeaderboardEntry _entryTemplate;
		
		//views & UI
		private LeaderboardPageDataSource _currentDataSource;
		private readonly List<LeaderboardEntry> _entryCells = new List<LeaderboardEntry>();

		public void Hide() {
			// Hides only the template row and the loader; the page object and any row clones stay
			// active.
			_entryTemplate.Hide();
			_loader.Hide();
		}

		public void Show() {
			gameObject.SetActive(true);		
			Refresh();
		}

		public void SetDataSource(LeaderboardPageDataSource dataSource) {
			_currentDataSource = dataSource;
		}
		
		public void Refresh() {
			StartCoroutine(RefreshRoutine());
		}
		
		public IEnumerator RefreshRoutine() {		
			_loader.Show();

			if(_currentDataSource == null) {
				Debug.LogWarning("_currentDataSource is null");
				yield break;
			}

			yield return _currentDataSource.LoadDataRoutine();
			_loader.Hide();

			// Earlier clones are destroyed first, so a repeated refresh does not duplicate rows.
			foreach(var cell in _entryCells)
			{
				Destroy(cell.gameObject);
			}
			_entryCells.Clear();

			//Populate Leaderboard
			foreach(var entry in _currentDataSource.Entries) {
				// Each clone goes under the template's parent, so it sits in the same layout as
				// the template.
				var entryCell = Instantiate(_entryTemplate, _entryTemplate.transform.parent);
				entryCell.SetEntry(entry);
				entryCell.gameObject.SetActive(true);
				
				_entryCells.Add(entryCell);
			}

			// Reports a fixed 400 whatever the number of rows.
			GameMessage.SendMsgUp(gameObject, new PageHeightChanged(this, 400));
			
			yield return null;
		}

		public LeaderboardPageDataSource GetDataSource() {
			return _currentDataSource;
		}
	}
}

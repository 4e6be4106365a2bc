/*
 * Loads one page of leaderboard entries through INBSService and keeps the sorted result for a
 * LeaderboardPage to show. A source is created for a page number or a player id, or internally for
 * a next-page URL. LoadDataRoutine builds its request from whichever of these was set and moves
 * CurrentStatus from Loading to Loaded. CreateNextDataSource chains to a following page only after
 * a load has stored response data that reports one.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Shared.Scripts.Services.pribevex;
using Shared.Scripts.Services.pribevex.Requests;
using Shared.Scripts.Services.pribevex.Requests.Leaderboard;

namespace Shared.Scripts.Social.Leaderboards {
	public class LeaderboardPageDataSource
	{
		public enum Status {
			New,
			Loading,
			Loaded
		}
		
		private readonly INBSService _nbs;
		private string _playerId;
		private int _page;
		private string _url;
		private LeaderboardData.ResponseData _currentData;

		public Status CurrentStatus { get; private set; }
		
		private List<LeaderboardData.Entry> _currentEntries = new List<LeaderboardData.Entry>();
		public List<LeaderboardData.Entry> Entries => _currentEntries;

		public LeaderboardPageDataSource(INBSService nbs)
		{
			_nbs = nbs;
			_page = 0;
		}

		public static LeaderboardPageDataSource CreateWithPage(INBSService nbs, int page)
		{
			// The object initializer runs after the constructor, so it replaces the constructor's
			// page 0.
			return new LeaderboardPageDataSource(nbs){_page = page};
		}

		public static LeaderboardPageDataSource CreateWithPlayer(INBSService nbs, string nbsPlayerId)
		{
			return new LeaderboardPageDataSource(nbs){_playerId = nbsPlayerId};
		}

		private static LeaderboardPageDataSource CreateWithUrl(INBSService nbs, string nextPageUrl)
		{
			return new LeaderboardPageDataSource(nbs){_url = nextPageUrl};
		}

		public IEnumerator LoadDataRoutine()
		{
			LeaderboardPagedRequest request = null;

			CurrentStatus = Status.Loading;
			
			// A URL takes priority over a player id, and a player id over the page number; a
			// source from CreateWithPlayer therefore requests by user id.
			if(!string.IsNullOrEmpty(_url)) {
				request = LeaderboardPagedRequest.RequestUrl(_url);
			} else if(!string.IsNullOrEmpty(_playerId)) {
				request = LeaderboardPagedRequest.RequestPageForUserId(_playerId);
			} else {
				request = LeaderboardPagedRequest.RequestPage(_page);
			}

			yield return _nbs.RequestRoutine(request);

			// On an invalid response the earlier entries and data are kept, yet the status still
			// becomes Loaded.
			if(request.HasValidResponse) {
				_currentData = request.Response;
				// Sorted by ascending rank, so rank 1 comes before rank 2 whatever order the
				// server sent.
				_currentEntries = request.Response.entries
					.OrderBy(e => e.rank)
					.ToList();
			}

			CurrentStatus = Status.Loaded;
		}

		public LeaderboardPageDataSource CreateNextDataSource() {
			// Null until a load has stored response data, or when the stored response reports no
			// next page.
			if(_currentData == null || !_currentData.HasNext) {
				return null;
			}
			return CreateWithUrl(_nbs, _currentData.next);
		}
	}
}

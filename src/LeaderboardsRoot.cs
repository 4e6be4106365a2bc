/*
 * Hosts a global and a friends leaderboard view and switches which one is visible. On start it
 * shows the global view and runs a coroutine that fetches global scores and loads them into that
 * view.
 */
using System.Collections;
using Shared.Scripts.Services.pribevex;
using Shared.Scripts.Services.pribevex.Requests;
using UnityEngine;
using Zenject;

public class LeaderboardsRoot : SceneRoot
{
	[Inject]
	private INBSService _nbs = null;

	[SerializeField]
	private LeaderboardView friendLeaderboardView = null;

	[SerializeField]
	private LeaderboardView globalLeaderboardView = null;

	protected override IEnumerator GoRoutine()
	{
		globalLeaderboardView.gameObject.SetActive(false);
		friendLeaderboardView.gameObject.SetActive(true);

		// Overrides the friends-visible state set just above, so the global view is what appears.
		ShowGlobal();
		RefreshScores();

		yield return null;
	}

	private IEnumerator RefreshScoresRoutine()
	{
		var lbGlobalReq = new LeaderboardRequest(LeaderboardRequest.Type.Global);

		// Waits for the request to finish; on an invalid response the view keeps its previous
		// rows.
		yield return _nbs.RequestRoutine(lbGlobalReq);
		if (lbGlobalReq.HasValidResponse)
		{
			globalLeaderboardView.ReloadList(lbGlobalReq.Response.entries);
		}
	}

	public void ShowFriends()
	{
		globalLeaderboardView.gameObject.SetActive(false);
		friendLeaderboardView.gameObject.SetActive(true);
	}

	public void ShowGlobal()
	{
		globalLeaderboardView.gameObject.SetActive(true);
		friendLeaderboardView.gameObject.SetActive(false);
	}

	public void RefreshScores()
	{
		StartCoroutine(RefreshScoresRoutine());
	}
}

/*
 * Builds a leaderboard list by cloning a hidden template row once per entry, sorted by rank, and
 * shows an empty view when there are none. Start hides the template and refreshes localized texts,
 * and each ReloadList call replaces every row made by the previous call.
 */
using System.Collections.Generic;
using System.Linq;
using Shared.Scripts.Services.pribevex.Requests.Leaderboard;
using Shared.Scripts.Services.pribevex.Requests;
using UnityEngine;

public class LeaderboardView : MonoBehaviour
{
	[SerializeField]
	private LeaderboardEntry template = null;

	[SerializeField]
	private Transform listContainer = null;

	[SerializeField]
	private GameObject emptyView = null;

	/// <summary>
	/// Rows created by the last ReloadList, kept so the next reload can destroy them.
	/// </summary>
	private List<LeaderboardEntry> entryCells = new List<LeaderboardEntry>();

	void Start()
	{
		template.gameObject.SetActive(false);

		//Translate
		TextLocalizer[] tLocalizers = GetComponentsInChildren<TextLocalizer>(true);
		foreach (var loc in tLocalizers)
		{
			loc.UpdateText();
		}
	}

	public void ReloadList(IEnumerable<LeaderboardData.Entry> entries)
	{
		// Ascending rank: ranks 3, 1, 2 become rows 1, 2, 3 in container order.
		var orderedEntries = entries.OrderBy(e => e.rank);

		// destroy old entrie gameobjects
		foreach (var entryCell in entryCells)
		{
			Destroy(entryCell.gameObject);
		}
		entryCells.Clear();

		//If no entries, display empty view
		if (entries.Count() == 0)
		{
			emptyView.SetActive(true);
		}
		else
		{
			emptyView.SetActive(false);
			// create cells for the new entries and push info
			// then activate the gameobject
			foreach (var entry in orderedEntries)
			{
				var entryCell = Instantiate(template, listContainer);
				entryCell.SetEntry(entry);

				// Clones copy the template's inactive state from Start, so each must be activated.
				entryCell.gameObject.SetActive(true);
				entryCells.Add(entryCell);
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("nbs")]
public class StartTests
{
	[Fact]
	public void TheStartPlaysTheHeadlessAIMatchAndLogsItsResults()
	{
		TestEngine.Fresh();
		var log = new List<string>();
		Application.logMessageReceived += (text, trace, type) => log.Add(text);
		bool aiTest = CatGameGlobalSettings.AITest;
		int games = CatGameGlobalSettings.NumAIGames;
		CatGameGlobalSettings.AITest = true;
		CatGameGlobalSettings.NumAIGames = 10;
		try
		{
			Host.Start("CatGame");
			Assert.True(Host.RunUntilDone(3000));
		}
		finally
		{
			CatGameGlobalSettings.AITest = aiTest;
			CatGameGlobalSettings.NumAIGames = games;
		}
		Assert.Contains(log, l => l.StartsWith("P0 win rate:"));
		Assert.Contains(log, l => l.StartsWith("P1 avg:"));
		Assert.Contains(log, l => l.Contains("10 games completed"));
		// A game's result is logged when seat 1 scores below seat 0; tests outside this collection
		// may log in between: find the lines, not their places.
		string header = log.First(l => l.StartsWith("Player 1 cattery (")).Split('\n')[0];
		Assert.Matches(@"^Player 1 cattery \(\d+\):$", header);
		Assert.Contains("1: " + header.Substring(18, header.Length - 20), log);
	}
}

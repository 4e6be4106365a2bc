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
		CatGameGlobalSettings.NumAIGames = 2;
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
		Assert.Contains(log, l => l.Contains("2 games completed"));
		int result = log.FindIndex(l => l.StartsWith("[AI RESULT]"));
		Assert.Matches(@"^1: \d+$", log[result + 1]);
		Assert.StartsWith("Player 1 cattery (" + log[result + 1].Substring(3) + "):", log[result + 3]);
	}
}

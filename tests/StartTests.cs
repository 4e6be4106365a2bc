using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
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
		CatGameGlobalSettings.NumAIGames = 20;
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
		Assert.Contains(log, l => l.Contains("20 games completed"));
		// The bots swap seats at game 10, so the second bot ends in seat 0.
		Assert.Contains("P0: CatGame.Scripts.AI.AdaptiveAI_Tweaks", log);
		// A game's result and catteries are logged when seat 1 scores below seat 0.
		Assert.Contains(log, l => Regex.IsMatch(l, @"^1: \d+$"));
		Assert.Contains(log, l => Regex.IsMatch(l, @"^Player 1 cattery \(\d+\):\nCats \(\d+\):"));
	}
}

/*
 * Checks that a finished game whose two AI seats score the same makes the analytics service log
 * one ai_result event per seat, each marked "drew". Unity log lines are captured after the service
 * reports Ready.
 */
using System.Collections.Generic;
using System.Linq;
using CatGame.Scripts.Logic;
using UnityEngine;
using Xunit;

[Collection("nbs")]
public class AnalyticsTests
{
	[Fact]
	public void AGameWhoseAISeatsScoreEquallyReportsDrew()
	{
		TestEngine.Fresh();
		var log = new List<string>();
		Application.logMessageReceived += (text, trace, type) => log.Add(text);
		Host.CreateProjectContext();
		var analytics = TestEngine.Resolve<AmplitudeAnalytics>();
		Assert.True(Engine.RunUntil(() => analytics.Ready.Triggered, 600));

		var repo = Host.LoadPrefab("cards", Host.StandardRepository).GetComponent<CatCardDataRepository>();
		var game = new GameStateManager(new GameConfig(new[] {
			new GamePlayerConfig(GameConfig.PlayerType.AI, GameConfig.AIDifficulty.Easy),
			new GamePlayerConfig(GameConfig.PlayerType.AI, GameConfig.AIDifficulty.Hard) }), repo);
		// The freshly dealt state must score level for both seats; otherwise the "drew" check
		// below would test nothing.
		Assert.Equal(Scoring.CalcScore(game.CurrentState, 0).Score, Scoring.CalcScore(game.CurrentState, 1).Score);
		analytics.LogGameComplete(game);

		var results = log.Where(l => l.StartsWith("Amplitude: ai_result ")).ToList();
		Assert.Equal(2, results.Count);
		Assert.All(results, r => Assert.Contains("\"drew\"", r));
	}
}

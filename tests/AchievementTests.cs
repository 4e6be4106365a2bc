using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CatGame.Scripts.Achievements;
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;
using CatGame.Scripts.Logic.Helpers;
using Newtonsoft.Json.Linq;
using Shared.Scripts.Achievements;
using UnityEngine;
using Xunit;
using Zenject;

[Collection("nbs")]
public class AchievementTests
{
	// Frames are not paced while the server answers in wall-clock time: waits for a reply allow many frames.
	private const int Frames = 200000;

	/// <summary>The ETag this device last saved for the "achievements" bucket (null before the first cloud write).</summary>
	private static string CloudEtag()
	{
		var etags = PlayerPrefs.GetString("nbs_cloudsave_etags", "");
		return etags == "" ? null : (string)JObject.Parse(etags)["achievements"]?["ETag"];
	}

	/// <summary>The program's services (as the host starts them), run until achievements are loaded and the start's
	/// cloud sync has come back (the bucket's ETag changed).</summary>
	private static AchievementService StartServices()
	{
		var etag = CloudEtag();
		Host.FillSceneTable();
		Host.CreateProjectContext();
		var achievements = TestEngine.Resolve<AchievementService>();
		Assert.True(Engine.RunUntil(() => achievements.Ready.Triggered && CloudEtag() != etag, Frames), "achievements did not load and sync");
		return achievements;
	}

	/// <summary>Frames (the cloud write after a save waits up to 30 s of game time) until the bucket's ETag changes.</summary>
	private static void RunUntilCloudWrite(string etag)
	{
		Assert.True(Engine.RunUntil(() => CloudEtag() != etag, Frames), "no cloud write");
	}

	private static CountableAchievementData Countable(AchievementService achievements, string id)
	{
		return (CountableAchievementData)achievements.GetAchievement(id).currentState.Data;
	}

	[Fact]
	public void AHumanSeatCollectingUnlocksAnAchievementThatIsSavedSyncedAndReadBackAtTheNextStart()
	{
		var data = TestEngine.Fresh();
		var log = new List<string>();
		Application.logMessageReceived += (text, trace, type) => log.Add(text);
		var achievements = StartServices();

		// A game as CatGameRoot joins it: the human seat 0 against an AI, the listener on the controller.
		var repo = Host.LoadPrefab("cards", Host.StandardRepository).GetComponent<CatCardDataRepository>();
		var game = new GameStateManager(repo, new GameState(1, GameConfig.DefaultConfig, repo));  // one seed: the same deal each run
		game.EnqueueAction(new StartGame());
		var controller = new CatGameController();
		controller.Init(game, new CatGameNullUIDelegate(), TestEngine.Resolve<DialogService>(), TestEngine.Resolve<LocalisationService>(), TestEngine.Resolve<AmplitudeAnalytics>());
		new AchievementEventListener(achievements, game, controller);
		TestEngine.Resolve<CoroutineRunner>().Run(controller.RunGame());
		Assert.True(Engine.RunUntil(() => log.Contains("New Turn: 0"), 2000), "the human's turn did not come");

		// The human takes a line holding food; earlier games brought that food's collection to one short of its target.
		var grid = game.CurrentState.Current.Grid;
		var (colRow, index) = new[] { GameGrid.ColRow.Row, GameGrid.ColRow.Col }.SelectMany(l => Enumerable.Range(0, 3).Select(i => (l, i)))
			.First(l => !GridHelpers.BlockedByCatToken(game.CurrentState, l.l, new GameGrid.GridCoord(l.i, l.i)) && grid.GetCards(l.l, l.i).Any(c => c.Data.Type == CatCardData.CardType.food));
		var food = grid.GetCards(colRow, index).First(c => c.Data.Type == CatCardData.CardType.food).Data.GetComponent<CatCardFoodData>().Type;
		var entry = achievements.GetAchievements().Single(a => a.currentState is CollectFoodAchievement f && f.foodType == food);
		var id = entry.currentState.achievementID;
		var target = ((CollectFoodAchievement)entry.currentState).targetCount;
		Countable(achievements, id).currentCount = target - 1;
		achievements.ResetLastState(id, false);
		Assert.False(achievements.HasNewProgress());

		var etag = CloudEtag();
		Assert.True(controller.QueueAction(new SelectRowCol(new GameGrid.GridCoord(index, index), colRow)));
		Assert.True(Engine.RunUntil(() => entry.currentState.Data.IsComplete, 600), "the achievement was not unlocked");
		Assert.Contains(log, l => l.StartsWith("Achievement earned ") && l.EndsWith(" - " + id));
		Assert.Contains(log, l => l.StartsWith("Amplitude: achievement_earned") && l.Contains("\"" + id + "\""));
		RunUntilCloudWrite(etag);

		// The next start reads the unlock back.
		TestEngine.UseData(data);
		achievements = StartServices();
		Assert.True(achievements.GetAchievement(id).currentState.Data.IsComplete);
		Assert.Equal(target, Countable(achievements, id).currentCount);
		Assert.True(achievements.HasNewProgress());
		Assert.Equal(1f / achievements.GetAchievements().Count(a => a.currentState.includeInUnlockCount), achievements.GetUnlockedPercent());
	}

	private const string Count = "collect_cat_black", OneOff = "costumes_for_cats";

	/// <summary>Progress on a count and a one-off achievement, then the service's save (local, and the cloud sync).</summary>
	private static void Progress(AchievementService achievements, int count, bool oneOffDone)
	{
		Countable(achievements, Count).currentCount = count;
		achievements.GetAchievement(OneOff).currentState.Data.IsComplete = oneOffDone;
		achievements.SaveAchievements();
	}

	private static void AssertMerged(AchievementService achievements, int count, bool oneOffDone)
	{
		Assert.Equal(count, Countable(achievements, Count).currentCount);
		Assert.Equal(oneOffDone, achievements.GetAchievement(OneOff).currentState.Data.IsComplete);
	}

	/// <summary>Another device of the same player: a copy of this device's PlayerPrefs.</summary>
	private static string CopyDevice(string device)
	{
		var copy = Path.Combine(Path.GetTempPath(), "catgame-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(copy);
		File.Copy(Path.Combine(device, "PlayerPrefs.json"), Path.Combine(copy, "PlayerPrefs.json"));
		return copy;
	}

	[Fact]
	public void MergeDataJoinsTheProgressOfTwoSaves()
	{
		TestEngine.Fresh();
		var repo = Host.LoadPrefab("achievements", "AchievementRepo").GetComponent<AchievementRepo>();
		string Save(int count, bool oneOffDone)
		{
			var data = new AchievementServiceData();
			data.LoadRepo(repo);
			((CountableAchievementData)data.GetAchievement(Count).currentStateData).currentCount = count;
			data.GetAchievement(OneOff).currentStateData.IsComplete = oneOffDone;
			return data.ToJSON();
		}

		var merged = AchievementServiceData.CreateDataFromJSON(AchievementServiceData.MergeData(Save(7, false), Save(3, true)));
		Assert.Equal(7, ((CountableAchievementData)merged.GetAchievement(Count).currentStateData).currentCount);
		Assert.True(merged.GetAchievement(OneOff).currentStateData.IsComplete);
	}

	[Theory]
	[InlineData(7, false, 3, true)]  // local has the higher count, cloud the unlock: both merge
	public void LocalAndCloudProgressMergeAtTheNextStart(int localCount, bool localDone, int cloudCount, bool cloudDone)
	{
		// This device signs up and syncs; copies of its PlayerPrefs are other devices of the same player.
		// (A program quits with Engine.Reset while the engine still points at its folder: its services save there.)
		var device = TestEngine.Fresh();
		StartServices();
		var other = CopyDevice(device);
		var third = CopyDevice(device);
		// This device progresses and quits before its cloud write (a second save waits 30 s): only local has it.
		Progress(TestEngine.Resolve<AchievementService>(), localCount, localDone);
		Engine.Reset();

		// Another device's progress reaches the cloud.
		TestEngine.UseData(other);
		var achievements = StartServices();
		var etag = CloudEtag();
		Progress(achievements, cloudCount, cloudDone);
		RunUntilCloudWrite(etag);
		Engine.Reset();

		// This device's next start meets the cloud's newer data and merges it into its own.
		TestEngine.UseData(device);
		AssertMerged(StartServices(), Math.Max(localCount, cloudCount), localDone || cloudDone);
		Engine.Reset();
		// The merge went back to the cloud: a device with no progress of its own gets it all from there.
		TestEngine.UseData(third);
		AssertMerged(StartServices(), Math.Max(localCount, cloudCount), localDone || cloudDone);
	}
}

/*
 * Checks that a game saved to PlayerPrefs under "currentGame" resumes exactly as it was. An
 * AI-only game built with a fixed seed plays until a chosen turn, its state is captured as a text
 * snapshot and saved, and the engine restarts on the same data folder. The save is then loaded,
 * its pending actions run, and the new snapshot is compared before the game plays to its end.
 * Other tests cover the title's resume through the scene director, the JSON round trip of a new
 * state's seed, and cattery diffs replayed in order. Coroutines run on the static _services
 * object, so NewServices or NewController must run before Run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CatGame.Scripts;
using CatGame.Scripts.Logic;
using UnityEngine;
using Xunit;
using Zenject;

[Collection("nbs")]
public class SaveResumeTests
{
	/// <summary>Games of Medium and Hard AIs in turn whose seed feeds the named strays by the save turn.</summary>
	[Theory]
	[InlineData(11, 4, 27, "Truffle", "Waffle")]
	[InlineData(28, 2, 15, "Macak")]
	public void AGameSavedAfterSomeTurnsResumesAsItWasAndPlaysToItsEnd(int seed, int seats, int saveTurn, params string[] fedStrays)
	{
		// The folder is kept so the second start reads the same PlayerPrefs.
		string data = TestEngine.Fresh();
		StartAtTitle();
		// specificSeed is a static global. It is set only around the constructor and restored in
		// finally, even if construction throws, so the seed must be read while the game state is
		// built.
		int specificSeed = CatGameGlobalSettings.specificSeed;
		CatGameGlobalSettings.specificSeed = seed;
		GameStateManager live;
		try
		{
			// Seats alternate by index: 4 seats give Medium, Hard, Medium, Hard and 2 seats give
			// Medium, Hard.
			var players = Enumerable.Range(0, seats).Select(i => new GamePlayerConfig(GameConfig.PlayerType.AI, i % 2 == 0 ? GameConfig.AIDifficulty.Medium : GameConfig.AIDifficulty.Hard)).ToArray();
			live = new GameStateManager(new GameConfig(players), StandardRepository());
		}
		finally
		{
			CatGameGlobalSettings.specificSeed = specificSeed;
		}
		live.EnqueueAction(new StartGame());
		// Frames of one second: each of the AI's waits takes one frame.
		Run(NewController(live).RunGame());
		// Waits for the exact save turn with no action pending, so the save is taken between
		// actions, within 3000 one-second frames.
		Assert.True(Engine.RunUntil(() => live.CurrentState.Current.CurrentTurn.TurnId == saveTurn && !live.HasPendingAction(), 3000, 1f));
		PlayerPrefs.SetString("currentGame", live.ToJson());
		string saved = Snapshot(live.CurrentState);
		// Each name must be followed by a space, a number in brackets, a space and F. For example,
		// "Truffle (3) F" matches.
		Assert.All(fedStrays, stray => Assert.Matches(stray + @" \(\d+\) F", saved));

		// The next start loads the save as CatGameRoot does and primes it as its GoRoutine does.
		TestEngine.UseData(data);
		StartAtTitle();
		var resumed = GameStateManager.FromJson(PlayerPrefs.GetString("currentGame"), StandardRepository());
		var controller = NewController(resumed);
		string primed = null;
		// The callback runs after every pending action and before RunGame, so the snapshot shows
		// the primed state with no further play.
		Run(Resume(controller, resumed, () => primed = Snapshot(resumed.CurrentState)));
		Assert.True(Engine.RunUntil(() => primed != null, 3000, 1f));
		// The whole snapshot text must match: turn, token, grid, strays, decks and every player's
		// cattery.
		Assert.Equal(saved, primed);
		// The resumed game must also finish, within 3000 one-second frames.
		Assert.True(Engine.RunUntil(() => controller.gameEnded, 3000, 1f));
	}

	[Fact]
	public void TheTitlesResumeStartsTheGameOfTheSaveAndPrimesIt()
	{
		TestEngine.Fresh();
		StartAtTitle();
		var players = new[] { new GamePlayerConfig(GameConfig.PlayerType.AI, GameConfig.AIDifficulty.Medium), new GamePlayerConfig(GameConfig.PlayerType.AI, GameConfig.AIDifficulty.Hard) };
		var saved = new GameStateManager(new GameConfig(players), StandardRepository());
		saved.EnqueueAction(new StartGame());
		// StartGame is queued but never run, so priming the loaded save must run it.
		PlayerPrefs.SetString("currentGame", saved.ToJson());
		var log = new List<string>();
		// Every log message goes into the list. The handler is removed in finally so later tests'
		// logs do not collect here.
		Application.LogCallback record = (text, trace, type) => log.Add(text);
		Application.logMessageReceived += record;
		try
		{
			// The scene change of CatSceneRoot.LoadCatGameRoutine when the player resumes: no config, the save has it.
			// (Its curtains only draw the change; they need the screen, so the director is asked directly.)
			NewServices().Director.LoadNewRootSceneT<CatGameRoot, CatGameRoot.GameParams>(new CatGameRoot.GameParams(true, null));
			Assert.True(Engine.RunUntil(() => log.Contains("--------------GAME STATE PRIMED--------------"), 3000));
		}
		finally
		{
			Application.logMessageReceived -= record;
		}
		// Contains on a list needs an exact element, including the trailing comma and space.
		Assert.Contains("Starting game: AI (Medium), AI (Hard), ", log);
	}

	[Fact]
	public void TheSaveHoldsTheNewestGame()
	{
		TestEngine.Fresh();
		var players = new[] { new GamePlayerConfig(GameConfig.PlayerType.AI, GameConfig.AIDifficulty.Medium), new GamePlayerConfig(GameConfig.PlayerType.AI, GameConfig.AIDifficulty.Hard) };
		var live = new GameStateManager(new GameConfig(players), StandardRepository());
		// What the AI match batch does before each game.
		live.CreateNewState(4321);
		live.EnqueueAction(new StartGame());

		var resumed = GameStateManager.FromJson(live.ToJson(), StandardRepository());
		Assert.Equal(4321, resumed.CurrentState.Persistent.GridDeckSeed);
		Assert.IsType<StartGame>(Assert.Single(resumed.CurrentState.Persistent.Actions));
	}

	[Fact]
	public void AResumedCatteryTakesFoodBackBeforeItFeeds()
	{
		TestEngine.Fresh();
		// The live turns: Truffle fed milk; then, as CatGameAI.DistributeFood does, all food taken back and tuna given.
		var live = new GameCattery();
		var truffle = AddTruffle(live);
		live.AssignFood(truffle, CatCardFoodData.FoodType.milk);
		// ClearDiff after taking the first diff leaves the second holding only the take-backs and
		// the tuna.
		var first = live.CreateDiff();
		live.ClearDiff();
		// The ints 0 to 3 are cast to the four food types, and all of each type held is taken
		// back.
		for (int food = 0; food < 4; food++)
		{
			live.ReclaimFood(truffle, (CatCardFoodData.FoodType)food, truffle.GetFoodCount((CatCardFoodData.FoodType)food));
		}
		live.AssignFood(truffle, CatCardFoodData.FoodType.tuna);
		var second = live.CreateDiff();

		var resumed = new GameCattery();
		var resumedTruffle = AddTruffle(resumed);
		// The diffs are applied in the order they were made.
		resumed.ApplyDiff(first);
		resumed.ApplyDiff(second);
		Assert.True(truffle.IsFed());
		Assert.Equal((true, 1, 0), (resumedTruffle.IsFed(), resumedTruffle.GetFoodRequirement(CatCardFoodData.FoodType.tuna), resumedTruffle.GetFoodRequirement(CatCardFoodData.FoodType.milk)));
	}

	/// <summary>
	/// Instantiate clones the prefab's card data so the loaded asset is not changed. Cats[0] is
	/// Truffle only because both callers pass an empty cattery.
	/// </summary>
	private static GameCatteryCard AddTruffle(GameCattery cattery)
	{
		cattery.AddCard(new GameCard(UnityEngine.Object.Instantiate(Host.LoadPrefab("cards", "Truffle").GetComponent<CatCardData>())));
		cattery.AddFood(CatCardFoodData.FoodType.tuna);
		cattery.AddFood(CatCardFoodData.FoodType.milk);
		return cattery.Cats[0];
	}

	private static IEnumerator Resume(CatGameController controller, GameStateManager state, Action primed)
	{
		while (state.HasPendingAction())
		{
			yield return controller.RunAction();
		}
		primed();
		yield return controller.RunGame();
	}

	/// <summary>
	/// Done once CatSceneRoot sits in the scene named "SceneContainer" and the "CatScene" scene is
	/// no longer loaded.
	/// </summary>
	private static void StartAtTitle()
	{
		TestEngine.StartProgram("CatScene", () => UnityEngine.Object.FindObjectOfType<CatSceneRoot>()?.gameObject.scene.name == "SceneContainer" && !UnityEngine.SceneManagement.SceneManager.GetSceneByName("CatScene").isLoaded);
	}

	private static CatCardDataRepository StandardRepository()
	{
		return Host.LoadPrefab("cards", Host.StandardRepository).GetComponent<CatCardDataRepository>();
	}

	/// <summary>The services CatGameRoot is given, injected from the project context; runs the game's coroutines.</summary>
	private class Services : MonoBehaviour
	{
		[Inject] public DialogService Dialogs;
		[Inject] public LocalisationService Localisation;
		[Inject] public AmplitudeAnalytics Analytics;
		[Inject] public SceneDirector Director;
	}

	/// <summary>
	/// Replaced by each NewServices call; Run always uses the latest one.
	/// </summary>
	private static Services _services;

	private static Services NewServices()
	{
		// The container's InstantiatePrefab fills the [Inject] fields. DontDestroyOnLoad keeps the
		// object, and the coroutines it runs, alive across the director's scene changes.
		_services = ProjectContext.Instance.Container.InstantiatePrefab(new GameObject("Services").AddComponent<Services>(), null).GetComponent<Services>();
		UnityEngine.Object.DontDestroyOnLoad(_services.gameObject);
		return _services;
	}

	private static CatGameController NewController(GameStateManager state)
	{
		NewServices();
		var controller = new CatGameController();
		controller.Init(state, new CatGameNullUIDelegate(), _services.Dialogs, _services.Localisation, _services.Analytics);
		return controller;
	}

	private static void Run(IEnumerator routine)
	{
		// In Run(NewController(live).RunGame()), the argument is evaluated first, so _services is
		// already set here.
		_services.StartCoroutine(routine);
	}

	/// <summary>Turn, token, grid, strays, decks, and per player the score, the cattery log (cats' scores, fed or
	/// not, catnip, food left), item counts and each card's food.</summary>
	private static string Snapshot(GameState state)
	{
		// Empty grid or stray slots print as empty entries, so two empty slots give ",,". The item
		// counts are the ItemType values 0 to 2.
		var current = state.Current;
		var text = new StringBuilder();
		text.Append($"turn {current.CurrentTurn.TurnId}/{current.CurrentTurn.RoundId}/{current.CurrentTurn.CurrentPlayerID}, token {current.Blocker.IsInPlay} {current.Blocker.ColRow} {current.Blocker.ColRowIndex}, ");
		text.Append($"grid {string.Join(",", current.Grid.GetCards().Cast<GameCard>().Select(c => c?.Data.name))}, strays {string.Join(",", current.Strays._row.Select(c => c?.Data.name))}, ");
		text.AppendLine($"decks {current.GridDeck.CardsRemaining}/{current.StrayDeck.CardsRemaining}");
		for (int player = 0; player < current.Players.Length; player++)
		{
			var cattery = current.Players[player].Cattery;
			text.AppendLine($"score {Scoring.CalcScore(state, player).Score}, " + Scoring.LogCattery(state, player));
			text.Append("items " + string.Join(",", Enumerable.Range(0, 3).Select(i => cattery.GetItemCount((CatCardItemData.ItemType)i))));
			text.AppendLine(", food " + string.Join(" ", cattery.AllCards.Select(c => c.Data.name + ":" + string.Join(",", c.GetAllFoodCounts()))));
		}
		return text.ToString();
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CatGame.Scripts.AI;
using CatGame.Scripts.AI.Priorities;
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;
using UnityEngine;
using Xunit;
using Zenject;
using static CatGame.Scripts.Logic.GameGrid;

/// <summary>
/// A game from StartGame to its end on the shipped standard deck, joined as CatGameRoot joins it: a scene root with the
/// program's services injected runs CatGameController.RunGame with the null UI delegate as its coroutine.
/// </summary>
[Collection("nbs")]
public class GameTests : IDisposable
{
	/// <summary>The scene root of a headless game: what CatGameRoot.GoRoutine does with the null delegate.</summary>
	public class GameTestRoot : SceneRoot
	{
		public static GamePlayerConfig[] Players;
		[Inject] private DialogService _dialogs;
		[Inject] private LocalisationService _localisation;
		[Inject] private AmplitudeAnalytics _analytics;
		public GameStateManager State;
		public CatGameController Controller;

		protected override IEnumerator GoRoutine()
		{
			var repo = Host.LoadPrefab("cards", Host.StandardRepository).GetComponent<CatCardDataRepository>();
			State = new GameStateManager(new GameConfig(Players), repo);
			State.EnqueueAction(new StartGame());
			Controller = new CatGameController();
			Controller.Init(State, new CatGameNullUIDelegate(), _dialogs, _localisation, _analytics);
			StartCoroutine(Controller.RunGame());
			yield break;
		}
	}

	private readonly bool _runTutorial = CatGameGlobalSettings.RunTutorial;
	private readonly int _seed = CatGameGlobalSettings.specificSeed;
	private readonly List<string> _errors = new List<string>();
	private GameStateManager _gsm;
	private CatGameController _controller;

	private MaterializedGameState State => _gsm.CurrentState.Current;
	private GameCattery Human => State.Players[0].Cattery;

	public void Dispose()
	{
		CatGameGlobalSettings.RunTutorial = _runTutorial;
		CatGameGlobalSettings.specificSeed = _seed;
	}

	private void StartGame(params GamePlayerConfig[] players)
	{
		TestEngine.Fresh();
		CatGameGlobalSettings.RunTutorial = false;
		CatGameGlobalSettings.specificSeed = 1234;
		GameTestRoot.Players = players;
		Host.FillSceneTable();
		Host.CreateProjectContext();
		Engine.SceneRoots["GameTest"] = typeof(GameTestRoot);
		UnityEngine.SceneManagement.SceneManager.LoadScene("GameTest");
		GameTestRoot root = null;
		Assert.True(Engine.RunUntil(() => (root = UnityEngine.Object.FindObjectOfType<GameTestRoot>()) != null && root.IsRunning, 3000));
		// Exceptions of the game (logic, AI, cards), not of the services running beside it.
		Application.logMessageReceived += (text, trace, type) =>
		{
			if (type == LogType.Exception && (trace.Contains("CatGame.Scripts.") || trace.Contains("CatGameController"))) _errors.Add(text + "\n" + trace);
		};
		_gsm = root.State;
		_controller = root.Controller;
	}

	private void Run(Func<bool> done)
	{
		Assert.True(Engine.RunUntil(() => done() || _errors.Count > 0, 20000, 0.1f), "the game did not get there");
		Assert.Empty(_errors);
	}

	/// <summary>Human seat 0 against an AI seat, which places the token first; runs until seat 0 waits for input.</summary>
	private void StartHumanGame()
	{
		StartGame(new GamePlayerConfig(GameConfig.PlayerType.Human, GameConfig.AIDifficulty.Easy),
			new GamePlayerConfig(GameConfig.PlayerType.AI, GameConfig.AIDifficulty.Hard));
		WaitForHumanTurn(0);
	}

	/// <summary>Frames until the token is placed and seat 0 waits for input on the given turn.</summary>
	private void WaitForHumanTurn(int turnId)
	{
		Run(() => State.Blocker.ColRow != ColRow.None && State.CurrentTurn.CurrentPlayerID == 0
			&& State.CurrentTurn.TurnId == turnId && !_gsm.HasPendingAction());
	}

	/// <summary>Every line on the grid, as the board's drag builds it (start card and direction).</summary>
	private IEnumerable<(ColRow colRow, int idx)> Lines()
	{
		for (int i = 0; i < 3; i++)
		{
			yield return (ColRow.Col, i);
			yield return (ColRow.Row, i);
		}
	}

	private bool Blocked((ColRow colRow, int idx) line) =>
		State.Blocker.IsInPlay && State.Blocker.ColRow == line.colRow && State.Blocker.ColRowIndex == line.idx;

	/// <summary>What CatGrid queues when a drag over a line ends: the start card's grid position and the direction.</summary>
	private bool Take((ColRow colRow, int idx) line) =>
		_controller.QueueAction(new SelectRowCol(line.colRow == ColRow.Col ? new GridCoord(line.idx, 0) : new GridCoord(0, line.idx), line.colRow));

	private int CardsHeld(GameCattery cattery) =>
		Enum.GetValues(typeof(CatCardData.CardType)).Cast<CatCardData.CardType>().Where(t => t != CatCardData.CardType.noof).Sum(cattery.GetCardCount);

	[Theory]
	[InlineData(GameConfig.AIDifficulty.Easy)]
	[InlineData(GameConfig.AIDifficulty.Medium)]
	[InlineData(GameConfig.AIDifficulty.Hard)]
	[InlineData(GameConfig.AIDifficulty.Tutorial)]
	public void AnAllAIGameEndsAndEverySeatGetsAScoreAndAPosition(GameConfig.AIDifficulty difficulty)
	{
		StartGame(new GamePlayerConfig(GameConfig.PlayerType.AI, difficulty), new GamePlayerConfig(GameConfig.PlayerType.AI, difficulty));
		Run(() => _controller.gameEnded);

		Assert.True(State.GridDeck.IsEmpty);
		Assert.False(State.Grid.Full);
		var results = Scoring.CalcPlayerResults(_gsm.CurrentState);
		Assert.Equal(new[] { 0, 1 }, results.Select(r => r.playerIndex).OrderBy(i => i));
		Assert.Equal(new[] { 1, 2 }, results.Select(r => r.position));
		Assert.True(results[0].score.Score >= results[1].score.Score);
		// Every card drawn from the grid deck is in a cattery or still on the grid.
		int onGrid = Enumerable.Range(0, 9).Count(i => State.Grid.GetCard(i / 3, i % 3) != null);
		Assert.Equal(State.GridDeck.InitialSize, onGrid + State.Players.Sum(p => CardsHeld(p.Cattery) - p.Cattery.GetCardCount(CatCardData.CardType.stray)));
	}

	[Fact]
	public void ATakeMovesTheLineToTheCatteryMovesTheTokenOntoItAndEndsTheTurn()
	{
		StartHumanGame();
		var line = Lines().First(l => !Blocked(l));
		var cards = State.Grid.GetCards(line.colRow, line.idx);
		int deck = State.GridDeck.CardsRemaining;

		Assert.True(Take(line));
		Run(() => State.CurrentTurn.CurrentPlayerID == 1);

		Assert.All(cards.GroupBy(c => c.Data.Type), g => Assert.Equal(g.Count(), Human.GetCardCount(g.Key)));
		Assert.Equal(3, CardsHeld(Human));
		Assert.Equal(deck - 3, State.GridDeck.CardsRemaining);
		Assert.True(State.Grid.Full);
		Assert.True(State.Blocker.IsInPlay);
		Assert.Equal(line, (State.Blocker.ColRow, State.Blocker.ColRowIndex));
	}

	[Fact]
	public void TheLineUnderTheCatTokenCannotBeTaken()
	{
		StartHumanGame();
		var line = (State.Blocker.ColRow, State.Blocker.ColRowIndex);
		var cards = State.Grid.GetCards(line.ColRow, line.ColRowIndex);

		Take(line);
		Run(() => State.CurrentTurn.CurrentPlayerID == 1);

		Assert.Equal(0, CardsHeld(Human));
		Assert.Equal(cards, State.Grid.GetCards(line.ColRow, line.ColRowIndex));
	}

	[Fact]
	public void AStrayCostsTwoLostCatsAndTheTurnGoesOn()
	{
		StartHumanGame();
		Human.AddItem(CatCardItemData.ItemType.lostCat);
		Human.AddItem(CatCardItemData.ItemType.lostCat);
		var stray = State.Strays._row[1];

		Assert.True(_controller.QueueAction(new SelectStrayCat(1)));
		Run(() => !_gsm.HasPendingAction() && State.Strays._row[1] == null);

		Assert.Equal(0, Human.GetItemCount(CatCardItemData.ItemType.lostCat));
		Assert.Contains(Human.AllCards, c => c.Data == stray.Data);
		Assert.Equal(0, State.CurrentTurn.CurrentPlayerID);

		// Without two lost cats the purchase is refused and nothing moves.
		var next = State.Strays._row[2];
		_controller.QueueAction(new SelectStrayCat(2));
		Assert.True(Engine.RunUntil(() => _errors.Count > 0, 100, 0.1f));
		Assert.Contains(_errors, e => e.Contains("insufficient"));
		Assert.Same(next, State.Strays._row[2]);
		Assert.DoesNotContain(Human.AllCards, c => c.Data == next.Data);
	}

	[Fact]
	public void ASprayCostsOneBottleAndMovesTheTokenOutOfPlayUntilTheNextTake()
	{
		StartHumanGame();
		Take(Lines().First(l => !Blocked(l)));
		WaitForHumanTurn(2);
		var tokenLine = (State.Blocker.ColRow, State.Blocker.ColRowIndex);
		var target = Lines().First(l => l != tokenLine);
		Human.AddItem(CatCardItemData.ItemType.sprayBottle);
		int bottles = Human.GetItemCount(CatCardItemData.ItemType.sprayBottle);
		int held = CardsHeld(Human);

		// The board's token targets enqueue the spray on the state manager.
		_gsm.EnqueueAction(new WaterSpray(target.colRow, target.idx));
		Run(() => !_gsm.HasPendingAction() && (State.Blocker.ColRow, State.Blocker.ColRowIndex) == target);

		Assert.Equal(bottles - 1, Human.GetItemCount(CatCardItemData.ItemType.sprayBottle));
		Assert.False(State.Blocker.IsInPlay);
		Assert.Equal(0, State.CurrentTurn.CurrentPlayerID);

		// The line the token left can now be taken; the take puts the token back in play where it was sprayed.
		Assert.True(Take(tokenLine));
		Run(() => State.CurrentTurn.CurrentPlayerID == 1);
		Assert.Equal(held + 3, CardsHeld(Human));
		Assert.True(State.Blocker.IsInPlay);
		Assert.Equal(target, (State.Blocker.ColRow, State.Blocker.ColRowIndex));
	}

	[Fact]
	public void FoodGoesOnlyWhereACatNeedsItComesBackOnReclaimAndIsRecordedWithTheNextTake()
	{
		StartHumanGame();
		Func<GameCard, bool> fits = c => c.IsCat && c.CatData.tunaRequirement == 1 && (c.CatData.meatRequirement == 0 || c.CatData.milkRequirement == 0);
		var line = Lines().First(l => !Blocked(l) && State.Grid.GetCards(l.colRow, l.idx).Any(fits));
		var catData = State.Grid.GetCards(line.colRow, line.idx).First(fits).Data;
		Take(line);
		WaitForHumanTurn(2);
		var cat = Human.GetCardById(catData.Id);
		var tuna = CatCardFoodData.FoodType.tuna;
		var unneeded = cat.GetFoodRequirement(CatCardFoodData.FoodType.meat) == 0 ? CatCardFoodData.FoodType.meat : CatCardFoodData.FoodType.milk;
		Human.AddFood(tuna, 2);
		Human.AddFood(unneeded, 1);
		int pool = Human.GetFoodCount(tuna);

		Assert.False(Human.AssignFood(cat, unneeded));
		Assert.True(Human.AssignFood(cat, tuna));
		Assert.False(Human.AssignFood(cat, tuna));
		Assert.Equal(pool - 1, Human.GetFoodCount(tuna));
		Assert.Equal(1, cat.GetFoodCount(tuna));

		Human.ReclaimFood(cat, tuna, 1);
		Assert.Equal(pool, Human.GetFoodCount(tuna));
		Assert.Equal(0, cat.GetFoodCount(tuna));
		Assert.True(Human.AssignFood(cat, tuna));

		Take(Lines().First(l => !Blocked(l)));
		Run(() => State.CurrentTurn.CurrentPlayerID == 1);
		var sync = _gsm.CurrentState.Persistent.Actions.OfType<SyncCattery>().Last(s => s.PlayerIdx == 0);
		Assert.Contains(sync.Diff.Updates, u => u.CatID == catData.Id.Id && u.FoodType == tuna && u.Amount == 1);
		Assert.Equal(Human.GetFoodCount(tuna), sync.Diff.FoodCounters[(int)tuna]);
	}

	/// <summary>A two-seat state as the game builds it, before its first turn, with seat 0 holding the named cards
	/// and food.</summary>
	private GameStateManager NewState(string[] cards, params CatCardFoodData.FoodType[] food)
	{
		TestEngine.Fresh();
		CatGameGlobalSettings.RunTutorial = false;
		var ai = new GamePlayerConfig(GameConfig.PlayerType.AI, GameConfig.AIDifficulty.Hard);
		var state = new GameStateManager(new GameConfig(new[] { ai, ai }), Host.LoadPrefab("cards", Host.StandardRepository).GetComponent<CatCardDataRepository>());
		var cattery = state.CurrentState.Current.Players[0].Cattery;
		foreach (var name in cards) cattery.AddCard(Card(name));
		foreach (var type in food) cattery.AddFood(type);
		return state;
	}

	/// <summary>A card made from the shipped card asset, as the decks make them.</summary>
	private static GameCard Card(string name)
	{
		var data = UnityEngine.Object.Instantiate(Host.LoadPrefab("cards", name).GetComponent<CatCardData>());
		data.name = name;
		return new GameCard(data);
	}

	private static GameCard[] Line(params string[] cards) => cards.Select(Card).ToArray();

	private class SortingAI : BasicAI
	{
		public SortingAI(GameStateManager state) : base(null, state, 0, false, true) { }
		public List<GameCatteryCard> Sorted() => GetSortedCats();
	}

	[Fact]
	public void TheAIFeedsCowBeforeOtherCats()
	{
		var state = NewState(new[] { "Bell", "Cow" });
		Assert.Equal("Cow", new SortingAI(state).Sorted()[0].Data.Id.Id);
	}

	[Fact]
	public void ACatWhoseFoodIsHeldCountsAsFedWhileWildFoodIsHeld()
	{
		// Six unfed cats reach the cap at which a cat that can be fully fed scores medium.
		var state = NewState(new[] { "Bell", "Blackberry", "Bronte", "Chester", "Cooper", "CuddleFace" }, CatCardFoodData.FoodType.meat, CatCardFoodData.FoodType.wild);
		Assert.Equal(2, new CatPriorityAdaptive(1f).GetBaseWeight(state, Line("Jazz"), 0));
	}

	[Fact]
	public void AShortfallThatWildFoodCoversIsNotCountedAsMissing()
	{
		// Four unfed cats, two of them short of tuna; the row cat's two tuna are covered by two wild food.
		var state = NewState(new[] { "Shadow", "Sparkle", "Jazz", "Lily" }, CatCardFoodData.FoodType.wild, CatCardFoodData.FoodType.wild);
		Assert.Equal(3, new CatPriorityAdaptive_Tweaks(1f).GetBaseWeight(state, Line("Gershon"), 0));
	}

	[Fact]
	public void OneNeedScoresOnlyOneWildFoodCard()
	{
		var state = NewState(new[] { "Shadow" });
		Assert.Equal(3, new FoodForCatsPriority(1f).GetBaseWeight(state, Line("Wild-X1", "Wild-X1"), 0));
	}

	[Fact]
	public void TheSecondLostCatOfALineCompletesAPairAndScoresHigh()
	{
		var state = NewState(new string[0]);
		state.CurrentState.Current.Strays.ReplaceEmpty();
		// Medium for the first, high for the second.
		Assert.Equal(5, new LostCatPriorityAdaptive(1f).GetBaseWeight(state, Line("LostCat", "LostCat"), 0));
	}

	[Fact]
	public void AClonedDeckKeepsItsRemainingShare()
	{
		var deck = NewState(new string[0]).CurrentState.Current.GridDeck;
		deck.DrawCard();
		Assert.Equal(deck.PercentRemaining, deck.Clone().PercentRemaining);
	}
}

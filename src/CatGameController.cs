/*
 * Runs a match as a chain of coroutines. Init stores the state manager and UI delegate, SetupGame
 * deals the cards and creates the AI seats, and RunGame plays turns until the grid deck runs out.
 * Moves reach the game only as GameAction objects: QueueAction puts them on the state manager's
 * queue, RunAction takes the next one, and ProcessActionHandlers offers it to the handler stack.
 * There ProcessAction changes state first and then asks the delegate to animate the change, so
 * game state does not depend on what the delegate shows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;
using static CatGame.Scripts.Logic.GameGrid;
using UnityEngine;
using CatGame.Scripts.Logic.Helpers;
using Sirenix.Utilities;
using TMPro;
using Zenject;
using Debug = UnityEngine.Debug;
using CatGame.Scripts.AI;

// this is responsible for the turn management and the game logic
public class CatGameController : IGameActionHandler
{
	[Inject]
	protected DialogService _dialogs;

	[Inject]
	protected LocalisationService _localisation;

	[Inject]
	protected AmplitudeAnalytics _analytics;

	/// <summary>
	/// Checked only in RunGame's turn loop, before each queued action; the drain loops and an
	/// action already running ignore it.
	/// </summary>
	public bool paused = false;
	public bool gameEnded { get; private set; } = false;

	/// <summary>
	/// Init sets this to true. RunGame places the opening token only when this is set and the game
	/// is still on turn 0.
	/// </summary>
	public bool placeInitialCatToken;

	/// <summary>
	/// A stack enumerates from the top, so a handler pushed later sees each action before the
	/// controller, which Init pushes first.
	/// </summary>
	public Stack<IGameActionHandler> actionHandlers = new Stack<IGameActionHandler>();

	protected ICatGameUIDelegate _delegate;
	/// <summary>
	/// Indexed by seat; human seats hold null.
	/// </summary>
	protected CatGameAI[] _aiPlayers;

	private CatCardDataRepository _registry;

	protected GameStateManager _gameStateManager;

	/// <summary>
	/// Created only when the global advisor setting is on; it plays advisor turns for human seats.
	/// </summary>
	private CatGameAI _aiAdvisor;


	/// <summary>
	/// Mounting before storing means the delegate's components are wired to the state and
	/// controller before any of its coroutines run.
	/// </summary>
	public void SetDelegate(ICatGameUIDelegate uiDelegate)
	{
		uiDelegate.Mount(_gameStateManager, this);
		_delegate = uiDelegate;
	}

	public ICatGameUIDelegate GetDelegate()
	{
		return _delegate;
	}

	/// <summary>
	/// Must run before SetupGame and RunGame, which read the registry, state manager and delegate
	/// set here. The arguments replace any injected services.
	/// </summary>
	public void Init(GameStateManager gameStateManager, ICatGameUIDelegate myDelegate, DialogService dialogs, LocalisationService localisation, AmplitudeAnalytics analytics)
	{
		_dialogs = dialogs;
		_localisation = localisation;
		_analytics = analytics;
		_registry = gameStateManager.CatRepo;
		_gameStateManager = gameStateManager;
		SetDelegate(myDelegate);

		// Push Action Handlers
		actionHandlers.Push(this);
		
		placeInitialCatToken = true;
	}


	/// <summary>
	/// Returns null for human seats, and works only after SetupGame has built the array.
	/// </summary>
	public CatGameAI GetAIForPlayer(int playerIndex)
	{
		return _aiPlayers[playerIndex];
	}


	/// <summary>
	/// The grid state spawns its cards first, and the delegate only animates the returned spawns.
	/// Strays are refilled only when the game type enables them. The AI array is rebuilt with one
	/// slot per seat, each AI using the difficulty configured for that seat.
	/// </summary>
	public virtual IEnumerator SetupGame()
	{
		//Spawn Cards
		var cardsSpawned = _gameStateManager.CurrentState.Current.Grid.SpawnNewCards();
		
		if (_gameStateManager.CurrentState.Persistent.Config.gameType.straysEnabled)
		{
			var straysSpawned = _gameStateManager.CurrentState.Current.Strays.ReplaceEmpty();
			yield return _delegate.SpawnStrays(_gameStateManager.CurrentState, _registry, straysSpawned);
		}
		yield return new WaitForSeconds(0.5f);
		yield return _delegate.SpawnCards(_gameStateManager.CurrentState, _registry, cardsSpawned);

		
		_aiPlayers = new CatGameAI[_gameStateManager.CurrentState.Persistent.PlayerCount];
		for (int i = 0; i < _gameStateManager.CurrentState.Persistent.PlayerCount; i++)
		{
			// if slot is set to AI then create a new AI controller
			if ( _gameStateManager.CurrentState.Current.IsAI(i))
			{

				var silent = true;
				_aiPlayers[i] = GameConfig.CreateAIForDifficulty(_gameStateManager.CurrentState.Current.Config.Players[i].difficulty, this, _gameStateManager, i, true, silent);
				Debug.Log("Created AI :" + _aiPlayers[i].GetType());

			}
			else
			{
				_aiPlayers[i] = null;
			}
		}
	}

	/// <summary>
	/// Takes exactly one action, so callers check HasPendingAction first.
	/// </summary>
	public IEnumerator RunAction()
	{
		GameAction action = _gameStateManager.TakeNextAction();
		if (CatGameGlobalSettings.GameplayLogs)
		{
			Debug.Log("Applying choice: " + action.GetType().Name);
		}
		yield return ProcessActionHandlers(action);
	}
	
	/// <summary>
	/// The last seat places the opening token. An AI calls PlaceCatToken; a human gets token-move
	/// mode and a dialog, so with 4 players seat index 3 is shown as player 4. The loop then waits
	/// for the queued action and runs it; a WaterSpray on turn 0 moves the token for free. Then it
	/// hands play to seat 0.
	/// </summary>
	protected IEnumerator PlaceInitialCatToken()
	{
		// Ensure last player is the one who gets the token placement
		var lastPlayerIdx = _gameStateManager.CurrentState.Persistent.PlayerCount - 1;
		_gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID = lastPlayerIdx;
		_delegate.SetPlayerId(lastPlayerIdx);
		_delegate.EnableSelectMode(false);
		
		if (_gameStateManager.CurrentState.Current.IsAI(lastPlayerIdx))
		{
			GetAIForPlayer(lastPlayerIdx).PlaceCatToken();
		}
		else
		{
			_delegate.EnableTokenMove(true);
			var playerName = _localisation.GetText("name_player_x").Replace("{n}", (lastPlayerIdx + 1).ToString());
			var tokenMessage = _localisation.GetText("ui_place_token").Replace("{n}", (lastPlayerIdx + 1).ToString());
			yield return _dialogs.RunOKDialog(playerName, tokenMessage);
		}
		
		while (!_gameStateManager.HasPendingAction())
		{
			yield return null;
		}
		yield return RunAction();
		_delegate.EnableSelectMode(true);
		_delegate.SetPlayerId(0);
		_gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID = 0;
	}

	/// <summary>
	/// Runs any actions already queued, then plays turns. Each turn lets the AI or advisor act, or
	/// enables selection for a human. It then runs queued actions until the TurnEnd queued behind a
	/// row or column take changes the current player. AI seats run their end-game logic before
	/// analytics and the end-game display.
	/// </summary>
	public virtual IEnumerator RunGame()
	{

		if (CatGameGlobalSettings.RunAIAdvisor)
		{
			_aiAdvisor = GameConfig.CreateAIForDifficulty(GameConfig.AIDifficulty.Hard, this, _gameStateManager, 0, true, false);
			_aiAdvisor.SetAdvisorMode(true);
		}		
		while (_gameStateManager.HasPendingAction())
		{
			yield return RunAction();
		}

		// A resumed game placed its token in its first turn, before it was saved.
		if(placeInitialCatToken && _gameStateManager.CurrentState.Current.CurrentTurn.TurnId == 0)
			yield return PlaceInitialCatToken();

		// Play stops once the deck is empty and the grid has a gap.
		while (_gameStateManager.CurrentState.Current.Grid.Full ||
			   !_gameStateManager.CurrentState.Current.GridDeck.IsEmpty)
		{
			var currentPlayerId = _gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID;
			Debug.Log("New Turn: " + currentPlayerId);
			_delegate.SetPlayerId(currentPlayerId);
			while (_gameStateManager.HasPendingAction())
			{
				yield return RunAction();
			}

			// NOTE: AI needs to handle entire turn so that it can raise a player Controlled if it decides the player needs to take over the rest of the turn...
			if (_gameStateManager.CurrentState.Current.IsAI(currentPlayerId))
			{
				yield return _aiPlayers[currentPlayerId].RunAITurn();
				_delegate.UpdateDisplay();

			}
			else
			{
				if (_aiAdvisor != null)
				{
					yield return _aiAdvisor.RunAITurn();
					_delegate.UpdateDisplay();
				}
				_delegate.EnableSelectMode(true);
			}

			// NOTE: Player needs to handle action queue and AI queue data until either:
			// A) turn is over
			// B) AI signals player controlled
			while (currentPlayerId == _gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID)
			{
				while (!_gameStateManager.HasPendingAction())
				{
					yield return null;
				}

				while (paused)
				{
					yield return null;
				}
				yield return RunAction();
			}

			yield return null;
		}

		for (int i = 0; i < _gameStateManager.CurrentState.Persistent.PlayerCount; i++)
		{
			// Running end game should be fine in async mode because it just generates a queue 
			if (_gameStateManager.CurrentState.Current.IsAI(i))
			{					
				yield return _aiPlayers[i].RunAIEndGame();
			}
		}


		_delegate.UpdateDisplay();
		// log amplitude event for game checkpoints
		_analytics.LogGameCheckpoint(_gameStateManager, "feed_cats");

		// Game has ended, sound the appropriate outro / victory sound.
		gameEnded = true;
		yield return _delegate.RunEndGame();

		Debug.Log("Game End");
	}

	/// <summary>
	/// Moves the three cards of the chosen line into the current player's cattery. Nothing happens
	/// when no line is chosen or the token blocks the line. A row takes X 0..2 at the start card's
	/// Y; start (2,1) gives (0,1),(1,1),(2,1) and index 1. If the token is in play it then moves
	/// onto the taken line; otherwise it comes back into play where the spray left it. The grid is
	/// then refilled.
	/// </summary>
	private IEnumerator SendToCattery(SelectRowCol sendToCattery)
	{
		_delegate.EnableSelectMode(false);
		Debug.Log("Controller:: Send to cattery");
		if (sendToCattery.CurrentColRow == ColRow.None)
			yield break;
		GridCoord startCoord = sendToCattery.StartCardPosition;
		ColRow colRow = sendToCattery.CurrentColRow;
		int colRowIndex = sendToCattery.CurrentColRow == ColRow.Col ? startCoord.X : startCoord.Y;

		if (GridHelpers.BlockedByCatToken(_gameStateManager.CurrentState, colRow, startCoord))
		{
			yield break;
		}


		GameGrid grid = _gameStateManager.CurrentState.Current.Grid;

		// Construct an array of the coordinates we want to cattery
		GridCoord[] cardCoords = new GridCoord[3];
		for (int i = 0; i < 3; i++)
		{
			cardCoords[i] = new GridCoord(colRow == ColRow.Row ? i : startCoord.X,
				colRow == ColRow.Row ? startCoord.Y : i);
		}

		// send cattery to user cattery
		grid.GridToCattery(cardCoords, _gameStateManager.CurrentState.Current.CurrentPlayerCattery);

		yield return _delegate.SendToCattery(cardCoords, _gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID);


		// if cat blocking
		// move cat token to col/row
		if (_gameStateManager.CurrentState.Persistent.Config.gameType.catTokenEnabled)
		{
			if (_gameStateManager.CurrentState.Current.Blocker.IsInPlay)
			{
				_gameStateManager.CurrentState.Current.Blocker.MoveTo(colRow, colRowIndex);
				yield return _delegate.MoveCat(colRow, colRowIndex);
			}
			else
			{
				_gameStateManager.CurrentState.Current.Blocker.IsInPlay = true;
				yield return _delegate.SetCatTokenInPlay(true, false);
			}
		}
	
		// create new cards and spawn them in 
		List<Spawn> newCards = grid.SpawnNewCards();

		yield return _delegate.SpawnCards(_gameStateManager.CurrentState, _registry, newCards);

		yield return null;
	}

	/// <summary>
	/// Costs two lostCat items. The check throws instead of letting the count go short.
	/// </summary>
	private IEnumerator StrayToCattery(SelectStrayCat stray)
	{
		_delegate.EnableSelectMode(false);
		GameStrayRow row = _gameStateManager.CurrentState.Current.Strays;
		int currentPlayer = _gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID;

		// NOTE: Getting here it should be valid to purchase a lost cat card
		bool canPurchase = GameActionHelpers.CanPurchaseLostCat(_gameStateManager.CurrentState, currentPlayer);
		if (!canPurchase)
		{
			throw new InvalidOperationException("Trying to purchase lost cat with insufficient cards");
		}
		
		// purchase the lost cat - remove the cost from cattery and add the stray to the cattery
		_gameStateManager.CurrentState.Current.CurrentPlayerCattery.RemoveItem(CatCardItemData.ItemType.lostCat, 2);
		row.RowToCattery(stray.RowIdx, _gameStateManager.CurrentState.Current.CurrentPlayerCattery);
		yield return _delegate.StrayToCattery(stray.RowIdx, _gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID);
		
		yield return new WaitForSeconds(0.5f);
		_delegate.EnableSelectMode(true);

	}
	

	// Moves the cat token to the chosen row or column
	private IEnumerator UseWaterSpray(WaterSpray waterSpray)
	{
		// On turn 0 this is the free opening placement, and the token stays in play. Later sprays
		// cost one bottle and take the token out of play until the next row or column take.
		bool initialPlacement = _gameStateManager.CurrentState.Current.CurrentTurn.TurnId == 0;
		if (!initialPlacement)
		{
			_gameStateManager.CurrentState.Current.CurrentPlayerCattery.RemoveItem(CatCardItemData.ItemType.sprayBottle, 1);
		}

		_gameStateManager.CurrentState.Current.Blocker.MoveTo(waterSpray.ColRow, waterSpray.ColRowIndex);
		if (!initialPlacement)
		{
			_gameStateManager.CurrentState.Current.Blocker.IsInPlay = false;
			yield return _delegate.SetCatTokenInPlay(false, true);
		}
		else
		{
			yield return _delegate.MoveCat(waterSpray.ColRow, waterSpray.ColRowIndex);
		}
	}

	/// <summary>
	/// Changing CurrentPlayerID here ends RunGame's inner action loop.
	/// </summary>
	private IEnumerator AdvanceTurn()
	{
		_gameStateManager.CurrentState.Current.CurrentTurn.AdvanceTurn();
		yield return null;
	}


	/// <summary>
	/// The queue is locked while the action runs. A routine set by a handler is awaited before the
	/// next handler is asked, and the first handler to return true stops the search.
	/// </summary>
	public IEnumerator ProcessActionHandlers(GameAction action)
	{
		_gameStateManager.LockQueue();

		GameActionProcessor actionProcessor = new GameActionProcessor();
		foreach (var handler in actionHandlers)
		{
			bool actionHandled = handler.ProcessAction(action, actionProcessor);
			if (actionProcessor.routine != null)
				yield return actionProcessor.routine;
			if (actionHandled)
				break;
		}

		_gameStateManager.UnlockQueue();
	}


	/// <summary>
	/// If any handler refuses, nothing is queued. A SelectRowCol queues a cattery sync for the
	/// current player and a TurnEnd behind itself, so both run after the take.
	/// </summary>
	public bool QueueAction(GameAction action)
	{
		foreach (var handler in actionHandlers)
		{
			if (!handler.CanQueueAction(action))
			{
				return false;
			}
		}

		UnityEngine.Debug.Log("Queuing Action: " + action);
		_gameStateManager.EnqueueAction(action);

		// internal action handlers add their own actions to ensure these actions run after
		if (action is SelectRowCol)
		{
			QueueAction(new SyncCattery(_gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID));
			QueueAction(new TurnEnd());
		}

		return true;
	}

	public bool CanQueueAction(GameAction action)
	{
		return true;
	}


	/// <summary>
	/// Any action other than WaterSpray switches off token-move mode. Most cases only hand a
	/// coroutine to the processor. SyncCattery is applied at once, and unknown actions return
	/// false.
	/// </summary>
	public bool ProcessAction(GameAction action, GameActionProcessor processor)
	{
		if (!(action is WaterSpray) && _delegate.IsTokenMoveEnabled())
		{
			_delegate.EnableTokenMove(false);
		}

		switch (action)
		{
			case StartGame startGame:
				processor.routine = SetupGame();
				return true;

			case SelectRowCol sendToCattery:
				processor.routine = SendToCattery(sendToCattery);
				return true;

			case SelectStrayCat selectStray:
				// replace row and send to cattery
				processor.routine = StrayToCattery(selectStray);
				return true;

			case WaterSpray waterSpray:
				processor.routine = UseWaterSpray(waterSpray);
				return true;

			// On first run the cattery's pending diff is stored on the action and cleared. An
			// action that already carries a diff applies it instead.
			case SyncCattery syncCattery:
				var cattery = _gameStateManager.CurrentState.Current.Players[syncCattery.PlayerIdx].Cattery;
				if (syncCattery.IsReified)
				{
					cattery.ApplyDiff(syncCattery.Diff);
				}
				else
				{
					var catteryDiff = cattery.CreateDiff();
					cattery.ClearDiff();
					syncCattery.Reify(catteryDiff);
				}

				return true;

			case TurnEnd _:
				processor.routine = AdvanceTurn();
				return true;
			

			default:
				return false;
		}
	}


	/// <summary>
	/// Feeds frame time to the delegate's idle flash timer.
	/// </summary>
	public void Tick(float deltaT)
	{
		_delegate.Tick(deltaT);
	}
}

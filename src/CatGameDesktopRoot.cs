using Shared.Scripts;
using Shared.Scripts.Services;
using System.Collections;
using System.Linq;
using CatGame.Scripts;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using UnityEngine;
using Zenject;

/// <summary>
/// Desktop game scene: builds the game state and controller from the title's parameters, loads the
/// board, then runs the game through to the results.
/// </summary>
public class CatGameDesktopRoot : CatGameRoot
{
	protected override IEnumerator GoRoutine()
	{
		// Setup the game state using the arguments passed from the title
		_music.PlayTrack(MusicService.Track.Ingame);

		// The tutorial flag comes from the config, so it takes precedence over the AI test and
		// autoplay modes below.
		CatGameGlobalSettings.RunTutorial = !Parameter.LoadFromPrefs && Parameter.Config.IsTutorial;

		if (CatGameGlobalSettings.RunTutorial)
		{
			_gameStateManager = CreateTutorialGameState(Parameter.Config); 
		}
		else if (CatGameGlobalSettings.AITest)
		{
			_gameStateManager = CreateAISimGameState();
		}
		else if (CatGameGlobalSettings.AutoPlay)
		{
			_gameStateManager = CreateAutoPlayState();
		}
		else
		{
			// A resumed game is rebuilt from the "currentGame" pref that ExitRoutine writes when
			// saving.
			_gameStateManager = Parameter.LoadFromPrefs ? LoadExistingGameState() : CreateNewGameState(Parameter);
		}

		// Log game players
		var playersString = string.Empty;
		foreach (var p in _gameStateManager.CurrentState.Persistent.Config.Players)
		{
			// Every entry, the last one included, ends with ", ", so the logged list always has a
			// trailing separator.
			playersString += p.type + (p.type == GameConfig.PlayerType.AI ? " (" + p.difficulty + ")" : string.Empty) +", ";
		}
		if (CatGameGlobalSettings.GameplayLogs)
			Debug.Log("Starting game: " + playersString);

		// Create the game controller
		var nullDelegate = new CatGameNullUIDelegate();
		if (CatGameGlobalSettings.AITest)
		{
			_gameController = new AICatGameController(CatGameGlobalSettings.NumAIGames);
		}
		else if(CatGameGlobalSettings.AutoPlay)
		{
			_gameController = new AutoPlayController(_curtains);
		}
		else
		{
			_gameController = new CatGameController();
		}
		// The controller starts on a null delegate so that priming and headless AI runs can act
		// without any board UI loaded.
		_gameController.Init(_gameStateManager, nullDelegate, _dialogs, _localisation, _analytics);
  
		// Prime the state for resuming a game, the game controller has to do things to resume such as
		// set which player is allowed to draw tiles
		if (Parameter.LoadFromPrefs)
		{
			Debug.Log("--------------PRIMING--------------");

			// Replays the queued actions before any UI is attached, so the restored turn state
			// matches the saved game.
			while (_gameStateManager.HasPendingAction())
			{
				yield return _gameController.RunAction();
			}

			Debug.Log("--------------GAME STATE PRIMED--------------");
		}

		if (CatGameGlobalSettings.AITest)
		{
			if (CatGameGlobalSettings.AITestNoUI)
			{
				_gameController.SetDelegate(nullDelegate);
			}
			else
			{
				(_gameController as AICatGameController).numGames = 1;
			}
		}

		// Load the board ui
		if(!CatGameGlobalSettings.AITest || !CatGameGlobalSettings.AITestNoUI)
		{
			// All three scenes start loading before any is awaited, so their loads overlap.
			var loadUi = _director.AddNewScene<CatteryUIDesktopRoot>();
			var loadBoard = _director.AddNewScene<CatGameBoardDesktopRoot>();
			var loadPauseMenu = _director.AddNewScene<PauseMenuSceneDesktopRoot>();

			yield return loadUi;
			yield return loadBoard;
			yield return loadPauseMenu;

			_boardRoot = loadBoard.Root;
			_pauseMenu = loadPauseMenu.Root;

			var catteryUI = loadUi.Root.GetComponentInChildren<CatteryUI>(true);
			var catGrid = _boardRoot.GetComponentInChildren<CatGrid>(true);
			var strayRow = _boardRoot.GetComponentInChildren<StrayCatRow>(true);
			var catToken = _boardRoot.GetComponentInChildren<CatTokenManager>(true);

			_uiDelegate = new CatGameControllerDelegate();
			_uiDelegate.Init(_boardRoot.GetComponentInChildren<CatGame.Scripts.UI.Decks.GridGameDeck>(true), catGrid, strayRow, catteryUI, catToken, _sfx);
			// Swapping in the UI delegate after priming keeps the replayed actions from animating
			// on the board.
			_gameController.SetDelegate(_uiDelegate);
			
			new CatGame.Scripts.Achievements.AchievementEventListener(_achievements, _gameStateManager, _gameController);

			// Load the tutorial controller if we are running a tutorial
			if (CatGameGlobalSettings.RunTutorial)
			{
				var tutorialUI = new CatGame.Scripts.Tutorial.TutorialUI(_director, _localisation, this, catteryUI, catGrid, strayRow, catToken);
				var tutorialController = new CatGame.Scripts.Tutorial.TutorialController(tutorialUI, _gameController, _gameStateManager, _analytics);
				new CatGame.Scripts.Tutorial.TutorialEventListener(tutorialController, _gameStateManager, _gameController);
				yield return tutorialController.SetupTutorial();
			    // The tutorial runs in its own coroutine alongside RunGame, so it must not block
			    // the game from starting.
			    StartCoroutine(tutorialController.RunTutorial());
			}
		}

		if (CatGameGlobalSettings.AITest && CatGameGlobalSettings.AITestNoUI)
		{
			// With no UI, the game runs to completion right away instead of being spread over
			// frames.
			RunRoutineImmediate(RunGame());
		}
		else
		{
			StartCoroutine(RunGame());
		}
	}

	protected override IEnumerator ExitRoutine(bool confirm, bool save)
	{
		// The flag is cleared again on cancel and after the scene change, so it is set only while
		// this routine runs.
		_exiting = true;

		if (confirm)
		{
			var result = _dialogs.RunDialog(this, "Exit Game", "Would you like to quit this game?", "Yes", "No");
			yield return result;
			if (!result.Result)
			{
				_exiting = false;
				yield break;
			}
		}

		if (save)
		{
			// Save the state of the current game locally
			var gameString = _gameStateManager.ToJson();
			PlayerPrefs.SetString("currentGame", gameString);
		}

		// Load the title scene
		_backBtnMgr.Clear();
		// Drops the registered event handlers so that listeners from this game do not outlive the
		// scene.
		GameEventHandler.eventHandlers = null;
		_curtains.ChangeScene<CatSceneDesktopRoot>(new CatCurtainsParams { showCatOnOpen = false });

		_exiting = false;
	}

	protected override IEnumerator RunGame()
	{
		_backBtnMgr.Push(PauseGame);

		// Run the game intro (Cat walk in and game board slide from top)
		yield return RunIntro();

		// Run the actual game
		yield return _gameController.RunGame();

		// _uiDelegate is null in headless AI runs, and also after an early exit, so the outro and
		// results are skipped.
		if (_uiDelegate == null)
			yield break;	// Exited before we finished our out tweens

		// Run the game outro (Cat walk out and game board slide off top)
		yield return _uiDelegate.RunOutro();

		_gameEnded = true;

		// Process results
		var sortedPlayerScoreData = Scoring.CalcPlayerResults(_gameStateManager.CurrentState);

		// Delete the state prefs
		PlayerPrefs.DeleteKey("currentGame");

		// Report game complete
		if (!_gameStateManager.CurrentState.Persistent.Config.IsTutorial && !CatGameGlobalSettings.AutoPlay)
			_analytics.LogGameComplete(_gameStateManager);

		// Submit the local players score to the leaderboard if this is a ranked game
		var gameConfig = _gameStateManager.CurrentState.Persistent.Config;
		if ((gameConfig.Ranked && _facebook.IsLoggedIn) || CatGameGlobalSettings.ForceScoreSubmission)
		{
			// First throws if every player is AI, so submission assumes at least one non-AI
			// player.
			var localPlayerScore = sortedPlayerScoreData.First(playerData => !_gameStateManager.CurrentState.Current.IsAI(playerData.playerIndex));
			_nbs.RunRequest(new Shared.Scripts.Services.pribevex.Requests.LeaderboardScoreRequest(localPlayerScore.score));
		}

		// Trigger scoring complete, give achievements the opportunity to update before showing them
		GameEventHandler.TriggerEvent(new ScoringCompleteEvent { results = sortedPlayerScoreData });
		
		// Save any changes
		PlayerPrefs.Save();

		// Load the score results
		var loadComplete = _director.AddNewScene<GameResultsSceneRoot>();
		yield return loadComplete;
		// Waits for the scene to load and then for its root to report Ready before the results are
		// used.
		yield return loadComplete.Root.Ready;

		// Show the results screen, then stop the background music
		_backBtnMgr.Clear();
		// The curtains close over the board before it is deactivated, so the player never sees the
		// board disappear.
		yield return _curtains.Close(new CatCurtainsParams { showCatOnClose = false });
		_uiDelegate.Deactivate();
		yield return new WaitForSeconds(.3f);
		if (CatGameGlobalSettings.AutoPlay)
		{
			loadComplete.Root.CloseResults();
		}
		yield return loadComplete.Root.RunResultsRoutine(sortedPlayerScoreData, _gameStateManager);

		GameEventHandler.eventHandlers = null;
		
		// Return to the title screen (optionally going to the achievement screen if
		// there is new progress on an achievement
		if (_achievements.HasNewProgress())
			_curtains.ChangeSceneT<AchievementSceneDesktopRoot, bool>(true);
		else
			LoadTitle(false, false);
	}
}

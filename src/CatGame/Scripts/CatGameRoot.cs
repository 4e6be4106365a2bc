/*
 * Runs one game of the cat card game as a scene. It picks how to build the game state (tutorial,
 * AI simulation, auto-play, saved game or new game), creates the matching controller and replays
 * any saved actions. It then loads the UI, board and pause-menu scenes and wires them to the
 * controller through a delegate. RunGame drives the game to its end, scores it, may submit a
 * leaderboard score, shows results, may ask for a rating and then goes to the title or
 * achievements scene. The _exiting flag, the controller's paused flag and _gameEnded gate the
 * exit, pause and update paths.
 */
using System.Collections;
using System.Linq;
using CatGame.Scenes.Dialogs;
using CatGame.Scripts.Achievements;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using CatGame.Scripts.Tutorial;
using CatGame.Scripts.UI;
using CatGame.Scripts.UI.Decks;
using Shared.Scripts;
using Shared.Scripts.Achievements;
using Shared.Scripts.Services;
using Shared.Scripts.Services.pribevex;
using Shared.Scripts.Services.pribevex.Requests;
using Shared.Scripts.UI;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace CatGame.Scripts {
  /// <summary>
  /// Message type that HandleMessage reports as handled without doing anything else.
  /// </summary>
  public class Debug_ThrowNonFatalMsg : IGameMessage { }

  public class CatGameRoot : SceneRootT<CatGameRoot.GameParams>, IGameMessageHandler {
    /// <summary>
    /// Passed in when the scene is entered. When LoadFromPrefs is true, GoRoutine never reads
    /// Config, so a caller resuming a save can pass a null config.
    /// </summary>
    public class GameParams {
      public bool LoadFromPrefs;
      public GameConfig Config;

      public GameParams(bool loadFromPrefs, GameConfig i_config) {
        Config = i_config;
        LoadFromPrefs = loadFromPrefs;
      }
    }

    [Inject] public ICurtains<CatCurtainsParams> _curtains;
    [Inject] public SceneDirector _director;
    [Inject] public DialogService _dialogs;
    [Inject] protected BackButtonManager _backBtnMgr;
    [Inject] public MusicService _music;
    [Inject] public LocalisationService _localisation;
    [Inject] public AmplitudeAnalytics _analytics;
    [Inject] protected INBSService _nbs;
    [Inject] protected Shared.Scripts.Services.FacebookService _facebook;
    [Inject] protected AchievementService _achievements;
    [Inject] protected CatSFXService _sfx;
    protected PauseMenuSceneRoot _pauseMenu;
    protected CatGameBoard _boardRoot;
    /// <summary>
    /// Set once the outro finishes; from then on RunUpdate stops ticking the controller.
    /// </summary>
    protected bool _gameEnded;
    protected CatGameControllerDelegate _uiDelegate;
    protected CatGameController _gameController;
    protected GameStateManager _gameStateManager;
    /// <summary>
    /// True while ExitRoutine runs. LoadTitle and ExitGameInProgress ignore calls in the meantime,
    /// so only one exit transition starts.
    /// </summary>
    protected bool _exiting;
		/// <summary>
		/// Builds a fresh state on the given card repository and queues StartGame as its first
		/// action. That action runs later, when the controller processes the queue.
		/// </summary>
		protected GameStateManager CreateNewGameState(GameParams i_params, CatCardDataRepository catRepo) {
			var state = new GameStateManager(i_params.Config, catRepo);
			state.EnqueueAction(new StartGame());
			return state;
    }

		protected GameStateManager CreateNewGameState(GameParams i_params) {
			return CreateNewGameState(i_params, standardCatRepo);
    }

    /// <summary>
    /// Restores the JSON that ExitRoutine saved under the currentGame key. The card repository
    /// comes from a component on this object, not from the serialized fields.
    /// </summary>
    protected GameStateManager LoadExistingGameState() {
      string json = PlayerPrefs.GetString("currentGame");
      return GameStateManager.FromJson(json, GetComponent<CatCardDataRepository>());
    }

    /// <summary>
    /// A null config falls back to the full-game tutorial. The repository follows the config's game
    /// type, and any other type keeps the basic tutorial repository.
    /// </summary>
    protected GameStateManager CreateTutorialGameState(GameConfig tutorialConfig) {
      if (tutorialConfig == null) {
        tutorialConfig = GameConfig.CreateTutorialConfig(new FullGameType(), _localisation);
      }
        
      GameParams gameParams = new GameParams(false, tutorialConfig);
			var tutRepo = tutorialCatRepoBasic;

      if (tutorialConfig.gameType is IntermediateGameType) {
				tutRepo = tutorialCatRepoIntermediate;
			}
			else if (tutorialConfig.gameType is FullGameType) {
				tutRepo = tutorialCatRepoFull;
			}
			else if (tutorialConfig.gameType is QuickTutorialGameType) {
				tutRepo = tutorialCatRepoQuick;
			}
      return CreateNewGameState(gameParams, tutRepo);
    }

    /// <summary>
    /// Every AI player is Hard; CatGameGlobalSettings.NumAIPlayers sets how many there are.
    /// </summary>
    protected GameStateManager CreateAISimGameState() {
      GamePlayerConfig[] aiPlayers = new GamePlayerConfig[CatGameGlobalSettings.NumAIPlayers];
      for (int i = 0; i < CatGameGlobalSettings.NumAIPlayers; i++) {
        aiPlayers[i] = new GamePlayerConfig(GameConfig.PlayerType.AI, GameConfig.AIDifficulty.Hard);
      }
      GameConfig aiTestConfig = new GameConfig(aiPlayers);
      GameParams gameParams = new GameParams(false, aiTestConfig);
			return CreateNewGameState(gameParams, standardCatRepo);
    }

    protected GameStateManager CreateAutoPlayState() {
      // The int overload of Random.Range excludes its upper bound, so this makes 2 or 3 players.
      GamePlayerConfig[] aiPlayers = new GamePlayerConfig[Random.Range(2, 4)];
      for (int i = 0; i < aiPlayers.Length; i++) {
        // Likewise yields 0 or 1, the first two values of AIDifficulty.
        GameConfig.AIDifficulty difficulty = (GameConfig.AIDifficulty) Random.Range(0, 2);
        aiPlayers[i] = new GamePlayerConfig(GameConfig.PlayerType.AI, difficulty);
      }
      GameConfig aiTestConfig = new GameConfig(aiPlayers);
      GameParams gameParams = new GameParams(false, aiTestConfig);
			return CreateNewGameState(gameParams, standardCatRepo);
    }

    /// <summary>
    /// Advances the controller by frame time until the game ends. Before GoRoutine creates the
    /// controller it is null, so nothing ticks.
    /// </summary>
    protected override void RunUpdate() {
      if (_gameController != null && !_gameEnded) {
        _gameController.Tick(Time.deltaTime);
      }
    }

    protected override void PreGo() {
      // Scenes entered without parameters start a new, unsaved game with the default config.
      Parameter = Parameter ?? new GameParams(false, GameConfig.DefaultConfig);
    }

		protected override IEnumerator GoRoutine() {
      // Drops event handlers left over from an earlier game before this game's listeners register.
      GameEventHandler.eventHandlers = null;
      _music.PlayTrack(MusicService.Track.Ingame);
      // The short-circuit keeps Config from being read when resuming, so a resumed save never runs
      // as a tutorial.
      CatGameGlobalSettings.RunTutorial = !Parameter.LoadFromPrefs && Parameter.Config.IsTutorial;
      // Precedence is tutorial, then AI test, then auto-play, then resume or new game.
      if (CatGameGlobalSettings.RunTutorial) {
        _gameStateManager = CreateTutorialGameState(Parameter.Config);
      } else if (CatGameGlobalSettings.AITest) {
        _gameStateManager = CreateAISimGameState();
      } else if (CatGameGlobalSettings.AutoPlay){
	      _gameStateManager = CreateAutoPlayState();
      }
      else {
        _gameStateManager = Parameter.LoadFromPrefs ? LoadExistingGameState() : CreateNewGameState(Parameter);
      }
      // Builds one log entry per player: its type, plus the difficulty in parentheses for AI
      // players, each followed by a comma.
      string playersString = string.Empty;
      foreach(GamePlayerConfig player in _gameStateManager.CurrentState.Persistent.Config.Players) {
	playersString +=  $"{player.type}{(player.type == GameConfig.PlayerType.AI ? $" ({player.difficulty})" : string.Empty)}, ";
      }
      Debug.Log($"Starting game: {playersString}");
      // The controller starts on a null delegate, so priming replays saved actions without driving
      // any UI. The real delegate is swapped in once the scenes exist.
      CatGameNullUIDelegate nullDelegate = new CatGameNullUIDelegate();
      if (CatGameGlobalSettings.AITest) {
        _gameController = new AICatGameController(CatGameGlobalSettings.NumAIGames);
      }
      else if (CatGameGlobalSettings.AutoPlay) {
	      _gameController = new AutoPlayController(_curtains);
      }
      else {
        _gameController = new CatGameController();
      }
      _gameController.Init(_gameStateManager, nullDelegate, _dialogs, _localisation, _analytics);

      // Priming progresses the game state to where we left off when we load from prefs
      // No logic should be processed, only actions
      if (Parameter.LoadFromPrefs) {
        Debug.Log("--------------PRIMING--------------");
        // Pending actions run one at a time until the queue is empty, yielding to whatever
        // RunAction returns.
        while (_gameStateManager.HasPendingAction()) {
          yield return _gameController.RunAction();
        }
        Debug.Log("--------------GAME STATE PRIMED--------------");
      }

      // For AI test setup a null delegate
      // AI still performs all logic
      // One game is then played
      if (CatGameGlobalSettings.AITest) {
        // With no UI the null delegate stays. With UI, the AI controller plays one game instead of
        // NumAIGames.
        if (CatGameGlobalSettings.AITestNoUI) {
          _gameController.SetDelegate(nullDelegate);
        } else {
          ((AICatGameController)_gameController).numGames = 1;
        }
      }

      // Skipped only for the headless AI test; every other mode loads all three scenes.
      if (!CatGameGlobalSettings.AITest || !CatGameGlobalSettings.AITestNoUI) {
        // Load all the neccesary UI Scenes
	      SceneDirector.SceneLoadOp<CatteryUIRoot> loadUi = _director.AddNewScene<CatteryUIRoot>();
	      SceneDirector.SceneLoadOp<CatGameBoardRoot> loadBoard = _director.AddNewScene<CatGameBoardRoot>();
	      SceneDirector.SceneLoadOp<PauseMenuSceneRoot> loadPauseMenu = _director.AddNewScene<PauseMenuSceneRoot>();
	      yield return loadUi;
	      yield return loadBoard;
	      yield return loadPauseMenu;

	      _boardRoot = loadBoard.Root;
	      _pauseMenu = loadPauseMenu.Root;

	      // The lookups pass true so that inactive objects are found too.
	      CatteryUI catteryUI = loadUi.Root.GetComponentInChildren<CatteryUI>(true);
	      CatGrid catGrid = _boardRoot.GetComponentInChildren<CatGrid>(true);
	      StrayCatRow strayRow = _boardRoot.GetComponentInChildren<StrayCatRow>(true);
	      CatTokenManager catToken = _boardRoot.GetComponentInChildren<CatTokenManager>(true);

	      _uiDelegate = new CatGameControllerDelegate();
	      _uiDelegate.Init(_boardRoot.GetComponentInChildren<GridGameDeck>(true), catGrid, strayRow, catteryUI, catToken, _sfx);
	      _gameController.SetDelegate(_uiDelegate);

	      // Constructed without keeping a reference; it receives the state and the controller it
	      // listens to.
	      new AchievementEventListener(_achievements, _gameStateManager,_gameController);

	      if (CatGameGlobalSettings.RunTutorial) {
		      TutorialUI tutorialUI = new TutorialUI(_director, _localisation, this, catteryUI, catGrid, strayRow, catToken);
		      TutorialController tutorialController =
			      new TutorialController(tutorialUI, _gameController, _gameStateManager, _analytics);
		      new TutorialEventListener(tutorialController, _gameStateManager, _gameController);
		      // Setup is awaited before the game starts. The tutorial script then runs alongside
		      // RunGame as its own coroutine.
		      yield return tutorialController.SetupTutorial();
		      StartCoroutine(tutorialController.RunTutorial());
	      }
      }

      // A headless AI test runs the game synchronously to completion in this frame; otherwise the
      // game runs as a coroutine across frames.
      if (CatGameGlobalSettings.AITest && CatGameGlobalSettings.AITestNoUI) {
        RunRoutineImmediate(RunGame());
      } else {
        StartCoroutine(RunGame());
      }
    }

    /// <summary>
    /// Drains an enumerator without waiting for frames. Nested IEnumerator yields run recursively
    /// to completion, and any other yielded value, such as a wait or a load op, is passed over at
    /// once.
    /// </summary>
    protected void RunRoutineImmediate(IEnumerator routine) {
      while (routine.MoveNext()) {
        if (routine.Current is IEnumerator) {
          RunRoutineImmediate(routine.Current as IEnumerator);
        }
      }
    }

    /// <summary>
    /// The board intro is started without waiting, while the delegate's intro is awaited.
    /// </summary>
    protected IEnumerator RunIntro() {
      // Intro functions can be added to the 'intro' node on the game board, or they can be 
      // implemented in CatGameControllerDelegate.RunIntro()
      if (_boardRoot != null) {
        _boardRoot.RunIntro();
      }
      if (_uiDelegate != null) {
        yield return _uiDelegate.RunIntro();
      }
    }

    protected virtual IEnumerator RunGame() {
      // From here the back button pauses the game, until the handler stack is cleared at the
      // results screen.
      _backBtnMgr.Push(PauseGame);

      yield return RunIntro();

      _analytics.LogGameCheckpoint(_gameStateManager, "game_start");
      yield return _gameController.RunGame();

      // A missing UI delegate means a headless AI test. It stops once the controller finishes,
      // skipping scoring, results and the scene change.
      if (_uiDelegate == null) {
        yield break;
      }

      yield return _uiDelegate.RunOutro();

      // main end method here
      _analytics.LogGameCheckpoint(_gameStateManager, "game_end");
      _gameEnded = true;

      PlayerResultData[] sortedPlayerScoreData = Scoring.CalcPlayerResults(_gameStateManager.CurrentState);
      // The save is removed once the game is over, so the title screen no longer offers to resume
      // it.
      PlayerPrefs.DeleteKey("currentGame");

      // Completion analytics skip tutorials and auto-play games.
      if (_gameStateManager.CurrentState.Persistent.Config.IsTutorial == false && !CatGameGlobalSettings.AutoPlay) {
        _analytics.LogGameComplete(_gameStateManager);
      }

      GameConfig gameConfig = _gameStateManager.CurrentState.Persistent.Config;
      // A score is submitted for a ranked game with a logged-in Facebook user, or whenever the
      // force flag is set. The score is the first non-AI entry in the sorted results.
      if ((gameConfig.Ranked && _facebook.IsLoggedIn) || CatGameGlobalSettings.ForceScoreSubmission) {
        PlayerResultData playerData = sortedPlayerScoreData.First((PlayerResultData playerData) => !_gameStateManager.CurrentState.Current.IsAI(playerData.playerIndex));
        _nbs.RunRequest<LeaderboardScoreRequest>(new LeaderboardScoreRequest(playerData.score));
      }

      GameEventHandler.TriggerEvent(new ScoringCompleteEvent { results = sortedPlayerScoreData });

      PlayerPrefs.Save();

      SceneDirector.SceneLoadOp<GameResultsSceneRoot> loadComplete = _director.AddNewScene<GameResultsSceneRoot>();
      yield return loadComplete;
      yield return loadComplete.Root.Ready;
      // Clears the back-button handlers, including the pause handler pushed at the start.
      _backBtnMgr.Clear();
      yield return _curtains.Close(new CatCurtainsParams { showCatOnClose = false });
      _uiDelegate.Deactivate();
      yield return new WaitForSeconds(0.3f);
      // Auto-play closes the results itself, so the loop does not wait for input.
      if (CatGameGlobalSettings.AutoPlay) {
        loadComplete.Root.CloseResults();
      }
      
      _analytics.LogGameCheckpoint(_gameStateManager, "game_results");
      yield return loadComplete.Root.RunResultsRoutine(sortedPlayerScoreData, _gameStateManager);
      _analytics.LogGameCheckpoint(_gameStateManager, "game_results_closed");

      // The play count goes up on every finished game that reaches this point, tutorials and
      // auto-play included.
      int gamePlayCount = PlayerPrefs.GetInt("game:rating:playcount", 0);
      gamePlayCount += 1;
      PlayerPrefs.SetInt("game:rating:playcount", gamePlayCount);
      PlayerPrefs.Save();

      // The earliest allowed prompt time is stored as DateTime.ToBinary text. The default "0"
      // parses to DateTime.MinValue, so a player who has never been asked is never too early.
      string earliestStr = PlayerPrefs.GetString("game:rating:earliest", "0");
      int neverAsk = PlayerPrefs.GetInt("game:rating:neverask", 0);
      long earliest = 0;
      long.TryParse(earliestStr, out earliest);
      System.DateTime earliestDate = System.DateTime.FromBinary(earliest);
      bool tooEarly = System.DateTime.UtcNow < earliestDate;
      // More than 10 completed games are needed, so the 11th game is the first that qualifies.
      bool shouldAskForRating = gamePlayCount > 10 && tooEarly == false;
      bool platformCanBeRated = Application.platform == RuntimePlatform.Android
      || Application.platform == RuntimePlatform.IPhonePlayer
      || Application.platform == RuntimePlatform.WindowsPlayer;
      bool correctLanguage = Application.systemLanguage == SystemLanguage.English;
      if (correctLanguage && shouldAskForRating && platformCanBeRated && neverAsk == 0) {
        // Showing the prompt moves the next allowed time three days ahead and saves it before the
        // dialog opens. For example, a prompt after game 11 blocks any game finished in the next
        // three days.
        System.TimeSpan threeDays = System.TimeSpan.FromDays(3);
        System.DateTime nextDate = System.DateTime.UtcNow.Add(threeDays);
        long nextDateData = nextDate.ToBinary();
        PlayerPrefs.SetString("game:rating:earliest", nextDateData.ToString(System.Globalization.CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
        SceneDirector.SceneLoadOp<RateGameDialogRoot> loadRateDialog = _director.AddNewScene<RateGameDialogRoot>();
        yield return loadRateDialog;
        yield return loadRateDialog.Root.RunDialog();
      }
      
      GameEventHandler.eventHandlers = null;

      // Unseen achievement progress goes to the achievement scene with true; otherwise the game
      // returns to the title with no confirmation and no save.
      if (_achievements.HasNewProgress()) {
          _curtains.ChangeSceneT<AchievementSceneChristmasRoot, bool>(true, null);
      } else {
          LoadTitle(false, false);
      }
    }

    /// <summary>
    /// With confirm, a declined dialog resets _exiting and leaves the game running. With save, the
    /// state is written as JSON under currentGame, the key LoadExistingGameState reads.
    /// </summary>
    protected virtual IEnumerator ExitRoutine(bool confirm, bool save) {
      _exiting = true;

      if (confirm) {
        var result = _dialogs.RunDialog(this, "Exit Game", "Would you like to quit this game?", "Yes", "No");
        yield return result;
        if (!result.Result) {
          _exiting = false;
          yield break;
        }
      }

      if (save) {
        string state = _gameStateManager.ToJson();
        PlayerPrefs.SetString("currentGame", state);
      }
      _backBtnMgr.Clear();

      GameEventHandler.eventHandlers = null;
      _curtains.ChangeScene<CatSceneRoot>(new CatCurtainsParams { showCatOnOpen = false });
      _exiting = false;
    }

    public void LoadTitle(bool confirm, bool save) {
      if (_exiting) {
        return;
      }
      StartCoroutine(ExitRoutine(confirm, save));
    }

    public void ExitGameInProgress(bool confirm = true) {
      if (_exiting || _gameController.gameEnded) {
        return;
      }
      // A tutorial always counts as in progress but is never saved. A normal game is saved only
      // after it leaves turn 0, so quitting during turn 0 discards it.
      bool gameInProgress = CatGameGlobalSettings.RunTutorial || (_gameStateManager.CurrentState.Current.CurrentTurn.TurnId != 0);
      StartCoroutine(ExitRoutine(confirm, CatGameGlobalSettings.RunTutorial ? false : gameInProgress));
    }

    public void PauseGame() {
      // The controller's paused flag stops the pause menu from being opened twice.
      if (_gameController.paused) {
        return;
      }
      StartCoroutine(PauseRoutine());
    }

    private IEnumerator PauseRoutine() {
      _gameController.paused = true;
      // A true result means the player chose quit. The exit then skips the second confirmation
      // dialog.
      var quitGame = _pauseMenu.RunDialog();
      yield return quitGame;
      if (quitGame.Result) {
        ExitGameInProgress(false);
      }
      // paused is cleared whether or not an exit began.
      _gameController.paused = false;
    }

    /// <summary>
    /// Returns true only for Debug_ThrowNonFatalMsg, marking it handled with no further action; all
    /// other messages are declined.
    /// </summary>
    public bool HandleMessage(IGameMessage msg) {
      if (msg is Debug_ThrowNonFatalMsg) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Card repository for normal, AI-test and auto-play games. The four below are chosen by
    /// tutorial game type.
    /// </summary>
    [SerializeField, Sirenix.OdinInspector.Required] private CatCardDataRepository standardCatRepo;  

    [SerializeField, Sirenix.OdinInspector.Required] private CatCardDataRepository tutorialCatRepoBasic;
    [SerializeField, Sirenix.OdinInspector.Required] private CatCardDataRepository tutorialCatRepoIntermediate;  
    [SerializeField, Sirenix.OdinInspector.Required] private CatCardDataRepository tutorialCatRepoFull;  
    [SerializeField, Sirenix.OdinInspector.Required] private CatCardDataRepository tutorialCatRepoQuick;
  }
}

/*
 * Runs a batch of AI-versus-AI games: setup builds two bots, one per seat, and RunGame plays
 * numGames games back to back. Each turn calls the bot for the current player, then runs queued
 * game actions until the turn passes to another player. Halfway through the batch the bots trade
 * seats. Each game's scores are stored per seat, then tallied into wins, draws, averages and a
 * timing line. Logging is muted when the no-UI test setting is on, and is forced on only for the
 * seat swap, some game results and the final summary.
 */
using CatGame.Scripts.AI;
using CatGame.Scripts.Logic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class AICatGameController : CatGameController
{
    /// <summary>
    /// Number of games in the batch; it also sets the swap point numGames/2 and is the divisor of
    /// the win rate.
    /// </summary>
    public int numGames = 1;

    /// <summary>
    /// Becomes true at the swap game and nothing in this class sets it back, so every later
    /// SetupGame builds the bots for swapped seats.
    /// </summary>
    bool _seatsSwapped;

    public AICatGameController(int numGames)
    {
        this.numGames = numGames;
    }

    public override IEnumerator SetupGame()
    {
        yield return base.SetupGame();

        bool silentAI = false;

        // The seat index passed to each bot must match its array slot, because turns are
        // dispatched by indexing this array with the current player id. Setup runs again for every
        // game, so the bots are built here for the seats they hold after the swap.
        _aiPlayers = new CatGameAI[]
        {
            new AdaptiveAI(this, _gameStateManager, _seatsSwapped ? 1 : 0, !CatGameGlobalSettings.AITestNoUI, silentAI),
            new AdaptiveAI_Tweaks(this, _gameStateManager, _seatsSwapped ? 0 : 1, !CatGameGlobalSettings.AITestNoUI, silentAI),
        };
        // Reversing puts the bot built for seat 0 into slot 0: after a swap, slot 0 holds the
        // AdaptiveAI_Tweaks bot and slot 1 the AdaptiveAI bot.
        if (_seatsSwapped)
            Array.Reverse(_aiPlayers);
    }

    public override IEnumerator RunGame()
    {
        UnityEngine.Debug.Log("Running AI Sim...");

        Stopwatch stopWatch = new Stopwatch();
        stopWatch.Start();

        bool logEnabled = !CatGameGlobalSettings.AITestNoUI;
        // Logging stays on only when the UI is shown; the blocks below turn it on briefly for
        // messages that must always appear, then restore this value.
        UnityEngine.Debug.unityLogger.logEnabled = logEnabled;

        var results = new AIResult[numGames];

        for (int i = 0; i < numGames; i++)
        {
            // Seats are swapped once, at game numGames/2; with 10 games the swap happens before
            // game 5, so each bot plays five games from each seat. With one game there is no swap, as
            // no bots exist before game 0.
            if (_aiPlayers != null && _aiPlayers.Length == 2 && i == numGames/2)
            {
                UnityEngine.Debug.unityLogger.logEnabled = true;
                UnityEngine.Debug.Log("Switching AI places at game " + i);
                UnityEngine.Debug.unityLogger.logEnabled = logEnabled;

                // Switch player ids; the StartGame below runs SetupGame, which builds the bots
                // for the swapped seats
                _seatsSwapped = true;
            }

            UnityEngine.Debug.unityLogger.logEnabled = true;
            UnityEngine.Debug.unityLogger.logEnabled = logEnabled;

            results[i].playerScores = new PlayerScoreDetails[_gameStateManager.CurrentState.Persistent.PlayerCount];

            // Create the persistent and current game data.
            var epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            int curTime = (int)(DateTime.UtcNow - epochStart).TotalSeconds;
            // Unix seconds plus the game index gives strictly increasing seeds within a run, even
            // when several games start in the same second.
            results[i].gameSeed = curTime + i;
            _gameStateManager.CreateNewState(results[i].gameSeed);

            // Initialize the game.
            _gameStateManager.EnqueueAction(new StartGame());
            // Drains the queue started by StartGame before the initial cat token is placed.
            while (_gameStateManager.HasPendingAction())
            {
                yield return RunAction();
            }

            yield return PlaceInitialCatToken();

            // A game goes on while the grid is full or the grid deck still has cards; it ends once
            // the deck is empty and the grid is not full.
            while (_gameStateManager.CurrentState.Current.Grid.Full		
                || !_gameStateManager.CurrentState.Current.GridDeck.IsEmpty)
			{
                int currentPlayerId = _gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID;
                UnityEngine.Debug.Log("New Turn: " + currentPlayerId);

                _delegate.SetPlayerId(currentPlayerId);

                // Run AI's turn
                yield return _aiPlayers[currentPlayerId].RunAITurn();

                _delegate.UpdateDisplay();

				// Wait for user to press space for visual
				if (!CatGameGlobalSettings.AITestNoUI && CatGameGlobalSettings.AIWaitForInput)
				{
					while (!Input.GetKeyDown (KeyCode.Space)) {
						yield return null;
					}
				}

				// The turn counts as finished only when the current player id changes; until then
				// queued actions run one by one, waiting a frame at a time while the queue is
				// empty.
				while (currentPlayerId == _gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID)
				{
					while (!_gameStateManager.HasPendingAction()) {
						yield return null;
					}

					yield return RunAction();
				}

				yield return null;
			}
			// After the grid loop ends, each seat's bot gets its end-game step before that seat is
			// scored.
			for (int playerId = 0; playerId < _gameStateManager.CurrentState.Persistent.PlayerCount; playerId++)
			{
				yield return _aiPlayers [playerId].RunAIEndGame ();

				_delegate.UpdateDisplay();

				results [i].playerScores [playerId] = Scoring.CalcScore (_gameStateManager.CurrentState, playerId);
			}

            // Full details are logged only for games where seat 1 scored below seat 0.
            if (results[i].playerScores[1].Score < results[i].playerScores[0].Score)
            {
                UnityEngine.Debug.unityLogger.logEnabled = true;
                results[i].Log();
                for (int x = 0; x < _gameStateManager.CurrentState.Persistent.PlayerCount; x++)
                    UnityEngine.Debug.Log(Scoring.LogCattery(_gameStateManager.CurrentState, x));
                UnityEngine.Debug.unityLogger.logEnabled = logEnabled;
            }
        }

        UnityEngine.Debug.Log("Game End");

		var playerScores = new PlayerScoreDetails[_gameStateManager.CurrentState.Persistent.PlayerCount][];
		var wins = new int[_gameStateManager.CurrentState.Persistent.PlayerCount];
		var draws = new int[_gameStateManager.CurrentState.Persistent.PlayerCount];

		for (int gameIdx = 0; gameIdx < results.Length; gameIdx++) {
            int highestScore = results[gameIdx].playerScores.Max (e => e.Score);
            // Players tied on the top score share it: scores 40 and 40 give numWinners 2 and a
            // draw for each seat, while 40 and 35 give one win to the first seat.
            int numWinners = results[gameIdx].playerScores.Count(score => score.Score == highestScore );

			for (int playerIdx = 0; playerIdx < playerScores.Length; playerIdx++) {
				if (playerScores [playerIdx] == null) {
					playerScores [playerIdx] = new PlayerScoreDetails[results.Length];
				}

				playerScores [playerIdx] [gameIdx] = results [gameIdx].playerScores [playerIdx];

				if (playerScores[playerIdx][gameIdx].Score == highestScore)
				{
					if (numWinners > 1)
					{
						draws[playerIdx]++;
					}
					else
					{
						wins[playerIdx]++;
					}
				}
			}
		}

		stopWatch.Stop();

		UnityEngine.Debug.unityLogger.logEnabled = true;
		// Results are grouped by seat, not by bot, so after a swap each seat's figures mix games
		// of both bots; the type shown is the bot in that slot at the end.
		for (int playerIdx = 0; playerIdx < playerScores.Length; playerIdx++)
		{
			Debug.Log (string.Format ("P{0}: {1}", playerIdx, _aiPlayers [playerIdx].GetType()));
			Debug.Log (string.Format ("P{0} avg: {1}", playerIdx, Mathf.Floor((float)playerScores [playerIdx].Average(e => e.Score))));
			Debug.Log (string.Format ("P{0} min: {1}", playerIdx, playerScores [playerIdx].Min(details => details.Score)));
			Debug.Log (string.Format ("P{0} max: {1}", playerIdx, playerScores [playerIdx].Max(details => details.Score)));
			Debug.Log (string.Format("P{0} wins: {1}", playerIdx, wins[playerIdx]));
			// Only sole wins count: 3 wins in 10 games logs 30%.
			Debug.Log (string.Format("P{0} win rate: {1}", playerIdx, ((float)wins[playerIdx] / numGames * 100) + "%"));
			Debug.Log (string.Format("P{0} draws: {1}", playerIdx, draws[playerIdx]));
			Debug.Log (string.Empty);
		}	

		Debug.Log (string.Format("{0} games completed in {1}s", numGames, stopWatch.ElapsedMilliseconds / 1000f));


		// Wait for user to press space for visual
		if (!CatGameGlobalSettings.AITestNoUI && CatGameGlobalSettings.AIWaitForInput)
		{
			while (!Input.GetKeyDown (KeyCode.Space)) {
				yield return null;
			}
		}
    }

	/// <summary>
	/// One game's seed and scores, where playerScores[i] is the score of seat i.
	/// </summary>
	private struct AIResult {
		public int gameSeed;
		public PlayerScoreDetails[] playerScores;

        public void Log()
        {
            UnityEngine.Debug.Log(string.Format("[AI RESULT] (Seed: {0}): ", gameSeed));
            for (int i = 0; i < playerScores.Length; i++)
                UnityEngine.Debug.Log((i+1) + ": " + playerScores[i].ToString());
		}
	}
}

/*
 * Keeps a history of game states whose last entry is the current one, plus a cursor into the
 * current state's saved action list. Actions are queued with EnqueueAction and read back in order
 * with TakeNextAction. ApplyAction appends a clone of the current state, and ToJson and FromJson
 * save and reload the persistent part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace CatGame.Scripts.Logic
{
	public class GameStateManager
	{
		public CatCardDataRepository CatRepo { get; private set; }
		public GameState CurrentState { get { return _gameStates.LastOrDefault (); } }

		readonly List<GameState> _gameStates = new List<GameState> ();
		int _actionIndex;
		bool _queueLocked;

		public GameStateManager (GameConfig config, CatCardDataRepository catRepo)
		{
			CatRepo = catRepo;

			DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

			// Uses seconds since the Unix epoch; a specificSeed other than -1 replaces it.
			int seed = (int) (DateTime.UtcNow - epochStart).TotalSeconds;

			if(CatGameGlobalSettings.specificSeed != -1)
				seed = CatGameGlobalSettings.specificSeed;

			_gameStates.Add (new GameState (seed, config, catRepo));
		}

		public GameStateManager (CatCardDataRepository catRepo, GameState startingState)
		{
			CatRepo = catRepo;
			_gameStates.Add (startingState);
		}

		public void CreateNewState (int seed)
		{
			_gameStates.Add (new GameState (seed, CurrentState.Persistent.Config, CatRepo));
			// The new state has an empty action list, so the cursor restarts at 0.
			_actionIndex = 0;
		}
		
		public bool HasPendingAction ()
		{
			return _actionIndex < CurrentState.Persistent.Actions.Count;
		}

		public GameAction TakeNextAction ()
		{
			if (!HasPendingAction ()) {
				return null;
			}

			// Increments before indexing: with three actions, the first call returns Actions[0]
			// and leaves the cursor at 1, and HasPendingAction turns false once the cursor reaches
			// 3.
			_actionIndex++;
			return CurrentState.Persistent.Actions [_actionIndex - 1];
		}

		public void LockQueue ()
		{
			_queueLocked = true;
		}

		public void UnlockQueue ()
		{
			_queueLocked = false;
		}
		
		public void EnqueueAction (GameAction newAction)
		{
			CurrentState.Persistent.Actions.Add (newAction);
		}

		public GameState ApplyAction (GameAction action)
		{
			// The cloned persistent state has its own copy of the action list, so later
			// EnqueueAction calls add to the new state's list only, while the cursor carries over.
			GameState newState = CurrentState.Clone ();

			_gameStates.Add (newState);
			return newState;
		}
		
		[Serializable]
		private class SaveData {
			
			public PersistentGameState Persistent;
			public   List<GameAction> Actions;

			public SaveData(PersistentGameState persistent, List<GameAction> actions)
			{
				Persistent = persistent;
				Actions = actions;
			}
		}
		
		public string ToJson () {

			var settings = new JsonSerializerSettings()
			{
				TypeNameHandling = TypeNameHandling.All
			};
			
			return JsonConvert.SerializeObject(CurrentState.Persistent, settings);
		}

		public static GameStateManager FromJson (string jsonString, CatCardDataRepository cardRepository) {
			var settings = new JsonSerializerSettings()
			{
				TypeNameHandling = TypeNameHandling.Auto
			};

			var persistentState =
				JsonConvert.DeserializeObject<PersistentGameState>(jsonString, settings);
			
			// The deal is rebuilt from the saved seed, and the new manager's cursor starts at 0,
			// so every saved action is pending again.
			var gameState = new GameState(persistentState, cardRepository);
			
			return new GameStateManager(cardRepository, gameState);
		}
	}
}

/*
 * Splits a match into PersistentGameState, which holds what is saved (config, card registry, seed
 * and action list), and MaterializedGameState, which rebuilds the decks, board, stray row, blocker
 * and turn from it. GameState pairs the two and hands out each. Both decks are built from the same
 * seed, so a saved state can be materialised again into the same starting deal.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace CatGame.Scripts.Logic
{
	public class MaterializedGameState
	{
		public GamePlayer[] Players { get; private set; }
		public GameDeck GridDeck { get; private set; }
		public GameDeck StrayDeck { get; private set; }
		public GameTurn CurrentTurn { get; private set; }
		public GameStrayRow Strays { get; private set; }
		public GameGrid Grid { get; private set; }
		public CatBlocker Blocker { get; private set; }
		public GameConfig Config { get; private set; }
		
		public MaterializedGameState (
			PersistentGameState persistentState,
			CatCardDataRepository catRepo)
		{
			Players = new GamePlayer[persistentState.PlayerCount];
			for (int playerIdx = 0; playerIdx < persistentState.PlayerCount; ++playerIdx) {
				Players[playerIdx] = new GamePlayer ();
			}

			// Only the grid deck is trimmed for fewer than four players; both decks register their
			// cards in the shared registry.
			GridDeck = new GameDeck (catRepo.GridCards, persistentState.Registry, persistentState.PlayerCount, persistentState.GridDeckSeed, true);
			StrayDeck = new GameDeck (catRepo.StrayCats, persistentState.Registry, persistentState.PlayerCount, persistentState.StrayDeckSeed,false);

			// Strays and Grid keep these same deck objects, so drawing through them shrinks
			// GridDeck and StrayDeck.
			Strays = new GameStrayRow(StrayDeck, persistentState.Registry);
			Grid = new GameGrid(GridDeck, persistentState.Registry);
			Blocker = new CatBlocker ();
			// Turn counting starts at player 0, round 0.
			CurrentTurn = new GameTurn( persistentState.PlayerCount );
			Config = persistentState.Config;
		}

		private MaterializedGameState()
		{
		}

		public bool IsAI( int playerIdx) {
			return Config.Players[playerIdx].type == GameConfig.PlayerType.AI;
		}


		/// <summary>
		/// Returns the indexes of non-AI players in seat order; for example, seats Human, AI, Human
		/// give [0, 2].
		/// </summary>
		public List<int> GetHumanPlayers()
		{
			var ret = new List<int>();

			for( int i = 0 ; i < Config.PlayerCount ; ++i) {
				if( IsAI(i) )
					continue;
				ret.Add(i);
			}

			return ret;
		}

		public GameCattery CurrentPlayerCattery {
			get {
				return Players [CurrentTurn.CurrentPlayerID].Cattery;
			}
		}

		public GameCard GetGameCardById(CardDataId catId)
		{
			// Searches the grid first, then the stray row, and returns null when neither holds the
			// id.
			return Grid.GetCardById(catId)
				?? Strays.GetCardById(catId);
		}

		public GameCatteryCard GetCatteryCardById(int playerIdx, CardDataId catId)
		{
			return Players[playerIdx].Cattery.GetCardById(catId);
		}

		/// <summary>
		/// Returns this same object, so a cloned GameState shares its materialised state with the
		/// original.
		/// </summary>
		public MaterializedGameState Clone() {
			return this;
		}
	}
	
	[Serializable]
	public class PersistentGameState
	{
		/// <summary>
		/// The private fields carry JsonProperty so Json.NET saves them, while the public getters
		/// below are JsonIgnore so nothing is written twice.
		/// </summary>
		[JsonPropertyAttribute] GameConfig _config;
		[JsonPropertyAttribute] CardRegistry _cards;

		[JsonPropertyAttribute] int _gameSeed;

		[JsonPropertyAttribute] List< GameAction > _actions;

		public PersistentGameState( int seed, GameConfig config ) {
			_cards = new CardRegistry();
			_gameSeed = seed;
			_config = config;
			_actions = new List<GameAction>();
		}

		private PersistentGameState()
		{
		}

		[JsonIgnore]
		public GameConfig Config { get { return _config ; } }

		[JsonIgnore]
		public int PlayerCount { get { return _config.PlayerCount ; } }

		[JsonIgnore]
		public CardRegistry Registry { get { return _cards; } }

		[JsonIgnore]
		public int GridDeckSeed { get { return _gameSeed; } }

		/// <summary>
		/// Returns the same value as GridDeckSeed.
		/// </summary>
		[JsonIgnore]
		public int StrayDeckSeed { get { return _gameSeed; } }

		public bool IsAI( int playerIdx) {
			return Config.Players[playerIdx].type == GameConfig.PlayerType.AI;
		}
		
		[JsonIgnore]
		public List<GameAction> Actions { get { return _actions; } }

		public PersistentGameState Clone () {
			var newState = new PersistentGameState();
			// The registry and config are shared with the clone; only the action list is copied,
			// so actions added to one don't appear in the other.
			newState._cards = _cards;
			newState._gameSeed = _gameSeed;
			newState._config = _config;
			newState._actions = _actions.ConvertAll(e => e);
			return newState;
		}
	}
	
	public class GameState
	{
		PersistentGameState _persistentState;
		MaterializedGameState _currentState;
	
		public GameState(int seed, GameConfig config, CatCardDataRepository catRepo) 
		{
			_persistentState = new PersistentGameState(seed, config);
			// Builds the materialised state from a new persistent state, so the starting deal
			// follows from the seed alone.
			_currentState = new MaterializedGameState( _persistentState , catRepo);
			
			if (CatGameGlobalSettings.GameplayLogs)
				Debug.Log ("-- Game Seed: " + seed);
		}

		public GameState( PersistentGameState state, CatCardDataRepository catRepo) 
		{
			_persistentState = state;

			_currentState = new MaterializedGameState( state , catRepo);
		}

		private GameState()
		{
		}

		public PersistentGameState Persistent {
			get {
				return _persistentState;
			}
		}

		public MaterializedGameState Current {
			get {
				return _currentState;
			}
		}

		public GameState Clone () {
			GameState clone = new GameState();
			clone._persistentState = _persistentState.Clone();
			clone._currentState = _currentState.Clone();
			return clone;
		}
	}
}

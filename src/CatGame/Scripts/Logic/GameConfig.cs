/*
 * Describes one match: the players, the feature set in gameType, and the ranked and tutorial
 * flags. It also maps each AI difficulty to the AI class built for a player of that difficulty.
 * CreateAIForDifficulty looks up the class with GetAIForDifficulty and then builds it by
 * reflection.
 */
using System;
using CatGame.Scripts.AI;

namespace CatGame.Scripts.Logic
{
	[Serializable]
	public class GameConfig
	{
		public enum PlayerType
		{
			Human,
			AI
		}

		public enum AIDifficulty
		{
			Easy,
			Medium,
			Hard,
			Tutorial
		}

		public GamePlayerConfig[] Players;
		/// <summary>
		/// Defaults to every feature turned on unless it is replaced.
		/// </summary>
		public GameType gameType = new FullGameType ();
		public bool Ranked;
		public bool IsTutorial;

		public GameConfig (GamePlayerConfig[] players)
		{
			Players = players;
		}

		/// <summary>
		/// Json.NET uses this constructor when loading; fields not passed here keep their
		/// initializers unless the JSON sets them.
		/// </summary>
		[Newtonsoft.Json.JsonConstructor]
		public GameConfig (GamePlayerConfig[] players, bool ranked)
		{
			Players = players;
			Ranked = ranked;
		}

		public static GameConfig CreateTutorialConfig (GameType type, LocalisationService localisation)
		{
			GameConfig config = new GameConfig (new[] {
				new GamePlayerConfig(PlayerType.Human, AIDifficulty.Easy),
				new GamePlayerConfig(PlayerType.AI, AIDifficulty.Tutorial)
			});
			config.Ranked = false;
			config.IsTutorial = true;
			config.gameType = type;

			config.Players[0].playerName = localisation.GetText("name_you");
			config.Players[1].playerName = GamePlayerConfig.GetRandomAIName(localisation, config.Players[1].difficulty);

			return config;
		}

		public int PlayerCount {
			get {
				return Players.Length;
			}
		}

		public static Type GetAIForDifficulty (AIDifficulty difficulty)
		{
			switch (difficulty) {
			case AIDifficulty.Easy:
				return typeof(BasicAI);
			case AIDifficulty.Medium:
				return typeof(AdaptiveAI_Tweaks);
			case AIDifficulty.Hard:
				return typeof(AdaptiveAI);
			case AIDifficulty.Tutorial:
				return typeof(TutorialAI);
			}

			// Any value outside the four cases falls back to the Medium AI.
			return GetAIForDifficulty (AIDifficulty.Medium);
		}

		public static CatGameAI CreateAIForDifficulty (AIDifficulty difficulty, CatGameController controller, GameStateManager gameState, int playerIndex, bool delay, bool silent)
		{
			Type aiType = GetAIForDifficulty (difficulty);
			// The AI class needs a public constructor taking these five arguments in this order,
			// or CreateInstance throws.
			return (CatGameAI)Activator.CreateInstance (aiType, controller, gameState, playerIndex, delay, silent);
		}

		/// <summary>
		/// This is one shared static instance, so changes made through it are seen by every later
		/// user.
		/// </summary>
		public static GameConfig DefaultConfig = new GameConfig (new[] {
			new GamePlayerConfig(PlayerType.Human, AIDifficulty.Easy),
			new GamePlayerConfig(PlayerType.AI, AIDifficulty.Medium)
		});
	}
}

/*
 * Holds per-player settings and the feature-flag presets a match is built from. GetRandomAIName
 * picks a display name from a comma-separated localised list chosen by difficulty. Each GameType
 * subclass only sets the five flags in its constructor.
 */
using System;
using UnityEngine;

namespace CatGame.Scripts.Logic
{
	[Serializable]
	public class GamePlayerConfig
	{
		public GameConfig.PlayerType type;
		public GameConfig.AIDifficulty difficulty;
		public string playerName;

		public GamePlayerConfig (GameConfig.PlayerType type, GameConfig.AIDifficulty difficulty, string playerName = null)
		{
			this.type = type;
			this.difficulty = difficulty;
			this.playerName = playerName;
		}

		public static string GetRandomAIName (LocalisationService localisation, GameConfig.AIDifficulty difficulty)
		{
			// The key uses the enum's number, so Easy reads "ai_names_0"; entries are not trimmed,
			// so any space after a comma stays in the name.
			string[] options = localisation.GetText ("ai_names_" + (int)difficulty).Split (',');
			// The integer Range excludes its maximum, so any entry from the first to the last can
			// be picked.
			return options [UnityEngine.Random.Range (0, options.Length)];
		}
	}

	[Serializable]
	public class GameType
	{
		/// <summary>
		/// All five flags start false in the base type; each subclass turns on the ones its preset
		/// needs.
		/// </summary>
		public bool straysEnabled;
		public bool catTokenEnabled;
		public bool catnipEnabled;
		public bool toysEnabled;
		public bool costumesEnabled;

		public GameType ()
		{
		}
	}

	[Serializable]
	public class BasicGameType : GameType
	{
		public BasicGameType ()
		{
			straysEnabled = false;
			catTokenEnabled = false;
			catnipEnabled = false;
			toysEnabled = false;
			costumesEnabled = false;
		}
	}

	[Serializable]
	public class IntermediateGameType : GameType
	{
		public IntermediateGameType ()
		{
			straysEnabled = false;
			catTokenEnabled = false;
			catnipEnabled = true;
			toysEnabled = true;
			costumesEnabled = true;
		}
	}

	[Serializable]
	public class FullGameType : GameType
	{
		public FullGameType ()
		{
			straysEnabled = true;
			catTokenEnabled = true;
			catnipEnabled = true;
			toysEnabled = true;
			costumesEnabled = true;
		}
	}

	/// <summary>
	/// Sets the same flags as FullGameType.
	/// </summary>
	[Serializable]
	public class QuickTutorialGameType : GameType
	{
		public QuickTutorialGameType ()
		{
			straysEnabled = true;
			catTokenEnabled = true;
			catnipEnabled = true;
			toysEnabled = true;
			costumesEnabled = true;
		}
	}
}

/*
 * Breaks a player's final score into six scored categories, and holds one leaderboard row of
 * position, name and score.
 */
namespace CatGame.Scripts.Logic
{
	[System.Serializable]
	public class PlayerScoreDetails
	{

		[System.Serializable]
		public class ScoreCount {
			public int Score;
			/// <summary>
			/// Count isn't part of the total.
			/// </summary>
			public int Count;

			public override string ToString() {
				return Score.ToString();
			}
		}

		public ScoreCount Cats;
		public ScoreCount Toys;
		public ScoreCount Costumes;
		public ScoreCount LostCats;
		public ScoreCount LeftOverFood;
		public ScoreCount CatNip;

		public int Score {
			get {
				// Every category must be set, since a null one throws here.
				return Cats.Score + Toys.Score + Costumes.Score + LostCats.Score + LeftOverFood.Score + CatNip.Score;
			}
		}

		public override string ToString() {
			return Score.ToString();
		}
	}

	/// <summary>
	/// Players entry for the end of game leaderboard
	/// </summary>
	public class PlayerEntryData
	{
		public string Name;
		public int Score;
		public int Position;
		
		/// <summary>
		/// The arguments come as position, name, score, which differs from the field order.
		/// </summary>
		public PlayerEntryData( int position, string name, int score ) {
			Name = name;
			Score = score;
			Position = position;
		}
	}
}

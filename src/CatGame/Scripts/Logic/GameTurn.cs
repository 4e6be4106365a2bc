/*
 * Counts turns and rounds for a fixed number of players, starting with seat 0.
 */
namespace CatGame.Scripts.Logic
{
	public class GameTurn
	{
		public int CurrentPlayerID;
		public int RoundId;
		public int TurnId;

		int _playerCount;

		public GameTurn(int playerCount) {
			_playerCount = playerCount;
		}
		
		public void AdvanceTurn ()
		{
			CurrentPlayerID++;
			// Wraps to seat 0; with three players, seat 2 advances to 0 and RoundId goes up by
			// one, while TurnId rises on every call.
			if (CurrentPlayerID > _playerCount - 1) {
				CurrentPlayerID = 0;
			}
			TurnId++;
			if (CurrentPlayerID == 0) {
				RoundId++;
			}
		}
	}
}

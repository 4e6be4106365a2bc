/*
 * Pairs a player with a cattery; Clone gives a new player that refers to the same cattery object.
 */
namespace CatGame.Scripts.Logic
{
	public class GamePlayer
	{
		public GameCattery Cattery;

		public GamePlayer ()
		{
			Cattery = new GameCattery ();
		}

		public GamePlayer Clone () {
			var newPlayer = new GamePlayer();
			
			newPlayer.Cattery = Cattery;
			
			return newPlayer;
		}
	}
}

/*
 * Tells whether a board line is blocked by the cat token in play.
 */
using CatGame.Scripts.Logic;
using UnityEngine;

namespace CatGame.Scripts.Logic.Helpers {

	public class GridHelpers
	{
		public GridHelpers () {}
		
		public static bool BlockedByCatToken(GameState gameState, GameGrid.ColRow colRow, GameGrid.GridCoord coord) {
			var blocker = gameState.Current.Blocker;
			// Col takes the coordinate's X, and Row and None take Y; the line is blocked only when
			// the token is in play on that same line type and index.
			int colRowIdx = colRow == GameGrid.ColRow.Col ? coord.X : coord.Y;
			return (blocker.IsInPlay && blocker.ColRow == colRow && blocker.ColRowIndex == colRowIdx);
		}
	}
}

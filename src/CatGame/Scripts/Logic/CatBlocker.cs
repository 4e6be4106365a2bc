/*
 * Records whether a blocker is in play and which grid row or column, and which index, it sits on.
 */
using UnityEngine;


namespace CatGame.Scripts.Logic
{
	public class CatBlocker
	{
		public bool IsInPlay = true;
		public int ColRowIndex { get; private set; }
		public GameGrid.ColRow ColRow { get; private set; }

		
		public void MoveTo(GameGrid.ColRow colRow, int colRowIndex)
		{
			ColRowIndex = colRowIndex;
			ColRow = colRow;
		}
	}
}

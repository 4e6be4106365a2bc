/*
 * A serializable action that records a starting grid coordinate and a column-or-row choice. The
 * empty constructor leaves both fields at their default values.
 */
using System;

namespace CatGame.Scripts.Logic.Actions
{
    [Serializable]
    public class SelectRowCol : GameAction
    {
        public GameGrid.GridCoord StartCardPosition;
        public GameGrid.ColRow CurrentColRow;

        public SelectRowCol()
        {
        }

        public SelectRowCol(GameGrid.GridCoord startCardPosition, GameGrid.ColRow currentColRow)
        {
            StartCardPosition = startCardPosition;
            CurrentColRow = currentColRow;
        }
    }
}

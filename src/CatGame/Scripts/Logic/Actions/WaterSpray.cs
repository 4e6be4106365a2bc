/*
 * An action that names a grid column or row and its index. Both fields keep their default values
 * when it is built empty.
 */
namespace CatGame.Scripts.Logic.Actions
{
    public class WaterSpray : GameAction
    {
        public GameGrid.ColRow ColRow;
        public int ColRowIndex;

        public WaterSpray()
        {
        }

        public WaterSpray(GameGrid.ColRow colRow, int colRowIndex)
        {
            ColRow = colRow;
            ColRowIndex = colRowIndex;
        }
    }
}

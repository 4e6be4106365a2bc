/*
 * Holds the column-or-row kind and its index read from a WaterSpray action, giving tutorial steps
 * a plain record of the spray.
 */
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;

namespace CatGame.Scripts.Tutorial.Actions
{
    public class WaterSprayTutorialAction : TutorialAction
    {
        public GameGrid.ColRow colRow;
        public int colRowIndex;

        public WaterSprayTutorialAction(WaterSpray waterSpray)
        {
            colRow = waterSpray.ColRow;
            colRowIndex = waterSpray.ColRowIndex;
        }
    }
}

/*
 * Records a SelectRowCol action for the tutorial: the start card position and current column or
 * row read from it, plus the cards passed in and whether the AI chose.
 */
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;

namespace CatGame.Scripts.Tutorial.Actions
{
  public class SelectRowColTutorialAction : TutorialAction
  {
    public readonly GameGrid.GridCoord startCardPosition;
    public readonly GameGrid.ColRow currentColRow;
    public readonly GameCard[] cards;
    public bool isAI;

    public SelectRowColTutorialAction(SelectRowCol selectRowCol, GameCard[] cards, bool isAI)
    {
      startCardPosition = selectRowCol.StartCardPosition;
      currentColRow = selectRowCol.CurrentColRow;
      this.cards = cards;
      this.isAI = isAI;
    }
  }
}

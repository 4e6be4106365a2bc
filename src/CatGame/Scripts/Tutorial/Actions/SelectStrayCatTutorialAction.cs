/*
 * Pairs the row index read from a SelectStrayCat action, stored as idx, with the card passed in,
 * for tutorial steps to inspect.
 */
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;

namespace CatGame.Scripts.Tutorial.Actions
{
    public class SelectStrayCatTutorialAction : TutorialAction
    {
        public readonly int idx;
        public readonly GameCard card;

        public SelectStrayCatTutorialAction(SelectStrayCat selectStrayCat, GameCard card)
        {
            idx = selectStrayCat.RowIdx;
            this.card = card;
        }
    }
}

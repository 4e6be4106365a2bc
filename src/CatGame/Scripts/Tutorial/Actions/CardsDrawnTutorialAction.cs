/*
 * Tutorial action that carries the cards from a CardsDrawnEvent so tutorial steps can inspect
 * them.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.Tutorial.Actions
{
    public class CardsDrawnTutorialAction : TutorialAction
    {
        public GameCard[] cards;

        public CardsDrawnTutorialAction(CardsDrawnEvent gameEvent)
        {
            cards = gameEvent.cards;
        }
    }
}

/*
 * Records the card data from a ToggleGridPreviewEvent and whether that preview is open, both read
 * at construction.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.Tutorial.Actions
{
    public class ToggleGridPreviewTutorialAction : TutorialAction
    {
        public CatCardData card;
        public bool isOpen;

        public ToggleGridPreviewTutorialAction(ToggleGridPreviewEvent gameEvent)
        {
            card = gameEvent.card;
            isOpen = gameEvent.isOpen;
        }
    }
}

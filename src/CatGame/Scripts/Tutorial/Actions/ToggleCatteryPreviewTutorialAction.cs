/*
 * Records which cattery card a ToggleCatteryPreviewEvent concerns and whether the preview is open,
 * both read from the event at construction.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.Tutorial.Actions
{
    public class ToggleCatteryPreviewTutorialAction : TutorialAction
    {
        public GameCatteryCard catteryCard;
        public bool isOpen;

        public ToggleCatteryPreviewTutorialAction(ToggleCatteryPreviewEvent gameEvent)
        {
            catteryCard = gameEvent.catteryCard;
            isOpen = gameEvent.isOpen;
        }
    }
}

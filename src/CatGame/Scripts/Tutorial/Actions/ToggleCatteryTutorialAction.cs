/*
 * Tutorial action with an isOpen flag that the constructor leaves false; any other value is set
 * after construction.
 */
namespace CatGame.Scripts.Tutorial.Actions
{
    public class ToggleCatteryTutorialAction : TutorialAction
    {
        public bool isOpen;

        public ToggleCatteryTutorialAction() { }
    }
}

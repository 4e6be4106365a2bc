/*
 * Carries no data, so only its type tells it apart from other tutorial actions.
 */
namespace CatGame.Scripts.Tutorial.Actions
{
    internal class EndGameTutorialAction : TutorialAction
    {
        public EndGameTutorialAction() { }
    }
}

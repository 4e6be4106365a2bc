/*
 * Tutorial action with an endAITurn flag that the constructor leaves false; it is set after
 * construction.
 */
namespace CatGame.Scripts.Tutorial.Actions
{
    public class TurnEndTutorialAction : TutorialAction
    {
        public bool endAITurn;

        public TurnEndTutorialAction() { }
    }
}

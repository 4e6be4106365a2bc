/*
 * Records the player index from a CatterySwitchedEvent, so tutorial steps can see which player the
 * switch concerns.
 */
using CatGame.Scripts.Logic;
namespace CatGame.Scripts.Tutorial.Actions
{
    public class CatterySwitchedTutorialAction : TutorialAction
    {
        public int playerIndex;

        public CatterySwitchedTutorialAction(CatterySwitchedEvent gameEvent)
        {
            playerIndex = gameEvent.playerIndex;
        }
    }
}

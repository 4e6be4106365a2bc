/*
 * Wraps the cattery card named in a CatFedEvent so tutorial logic can examine it.
 */
using CatGame.Scripts.Logic;

namespace CatGame.Scripts.Tutorial.Actions
{
    public class CatFedTutorialAction : TutorialAction
    {
        public GameCatteryCard cat;

        public CatFedTutorialAction(CatFedEvent gameEvent)
        {
            cat = gameEvent.cat;
        }
    }
}

/*
 * Base class with only an empty constructor; the tutorial action types in this namespace derive
 * from it.
 */
namespace CatGame.Scripts.Tutorial.Actions
{
  public class TutorialAction
  {
    public TutorialAction()
    {
    }
  }
}

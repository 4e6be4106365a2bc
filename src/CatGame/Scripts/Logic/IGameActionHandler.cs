using CatGame.Scripts.Logic.Actions;

namespace CatGame.Scripts.Logic
{
    /// <summary>
    /// Sees each game action: CanQueueAction false vetoes queueing it; ProcessAction true means the
    /// action is handled (the handler may set processor.routine) and is passed on no further.
    /// </summary>
    public interface IGameActionHandler
    {
        bool CanQueueAction(GameAction action);
        bool ProcessAction(GameAction action, GameActionProcessor processor);
    }
}

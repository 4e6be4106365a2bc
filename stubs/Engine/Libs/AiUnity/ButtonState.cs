// Stand-in for AiUnity's UI.Workspace button-state types (not available here): the state a toggle button reports
// (0 released, 1 pressed) and the handler interface ExecuteEvents sends it to.
using UnityEngine.EventSystems;

namespace UI.Workspace
{
    public enum ButtonState { Released = 0, Pressed = 1 }

    public interface IButtonStateChange : IEventSystemHandler
    {
        void ButtonStateChange(ButtonState state);
    }
}

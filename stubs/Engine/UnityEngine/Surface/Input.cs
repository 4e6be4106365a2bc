// Stand-in for UnityEngine's Input and KeyCode (engine not available here): no keyboard, mouse or touch, so nothing is ever pressed.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetButtonDown(string buttonName) => false;
    }
}

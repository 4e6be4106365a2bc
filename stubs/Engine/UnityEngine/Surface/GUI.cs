// Stand-in for UnityEngine's immediate-mode GUI (engine not available here): GUI.skin, GUIStyle, GUILayout; nothing is drawn.
namespace UnityEngine
{
    public class GUIStyle
    {
        public string name = "";
    }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle { name = "box" };
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
    }

    public static class GUILayout
    {
        public static void BeginVertical(GUIStyle style) { }
        public static void EndVertical() { }
        public static void Label(Texture image) { }
    }
}

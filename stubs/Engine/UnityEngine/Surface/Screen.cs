// Stand-in for UnityEngine's Screen and ScreenCapture (engine not available here): a fixed-size screen with no display behind it.
namespace UnityEngine
{
    public static class Screen
    {
        // A portrait phone-sized screen; SetResolution changes it.
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static bool fullScreen { get; set; } = true;
        public static Rect safeArea => new Rect(0, 0, width, height);

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class ScreenCapture
    {
        // Nothing is drawn here, so there is nothing to capture.
        public static void CaptureScreenshot(string filename, int superSize) { }
    }
}

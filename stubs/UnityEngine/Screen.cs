// Stand-in for UnityEngine's Screen and SleepTimeout: one display of fixed size and density; the
// size changes only through Screen.SetResolution.
namespace UnityEngine
{
    public static class Screen
    {
        private static int s_Width = 1920;
        private static int s_Height = 1080;

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }

        // The stand-in display's density (Android's baseline density).
        public static float dpi
        {
            get { return 160f; }
        }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
        }

        // Back to the default display (for EngineLoop.Reset).
        internal static void ResetAll()
        {
            s_Width = 1920;
            s_Height = 1080;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}

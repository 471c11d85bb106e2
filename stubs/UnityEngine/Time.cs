// Stand-in for UnityEngine.Time: game time advanced by EngineLoop, 1/60 s of real time per frame,
// scaled by timeScale; one FixedUpdate per frame (the fixed step equals the frame step).
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameStep = 1f / 60f;

        private static float s_TimeScale = 1f;

        // kept in double so that many frames add up without drift
        private static double s_Time;
        private static double s_UnscaledTime;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = FrameStep;
        public static float fixedTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static int frameCount { get; internal set; }

        internal static float levelLoadTime;

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = FrameStep;
            s_UnscaledTime += 1.0 / 60.0;
            unscaledTime = (float)s_UnscaledTime;
            // Real time here is just the frame count times 1/60 s; Unity reads the actual clock.
            realtimeSinceStartup = (float)s_UnscaledTime;
            deltaTime = FrameStep * s_TimeScale;
            s_Time += 1.0 / 60.0 * s_TimeScale;
            time = (float)s_Time;
            // fixedTime just copies time and ignores fixedDeltaTime; Unity advances it in steps of
            // fixedDeltaTime.
            fixedTime = time;
        }

        internal static void ResetAll()
        {
            s_TimeScale = 1f;
            s_Time = 0.0;
            s_UnscaledTime = 0.0;
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            fixedDeltaTime = FrameStep;
            fixedTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            levelLoadTime = 0f;
        }
    }
}

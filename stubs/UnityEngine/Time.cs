// Stand-in for UnityEngine.Time: game time advanced by EngineLoop, 1/60 s of real time per frame,
// scaled by timeScale; one FixedUpdate per frame (the fixed step equals the frame step).
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameStep = 1f / 60f;

        private static float s_TimeScale = 1f;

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
            unscaledTime += FrameStep;
            realtimeSinceStartup += FrameStep;
            deltaTime = FrameStep * s_TimeScale;
            time += deltaTime;
            fixedTime = time;
        }

        internal static void ResetAll()
        {
            s_TimeScale = 1f;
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

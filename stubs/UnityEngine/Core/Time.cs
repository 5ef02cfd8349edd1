// Stand-in for UnityEngine.Time (Unity engine clock): advanced by PlayerLoop.Step, scaled and unscaled.
namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return time; } }
        public static float fixedUnscaledTime { get { return unscaledTime; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }
        static float s_LevelLoadTime;

        /// <summary>
        /// Unlike Unity, dt is never capped by maximumDeltaTime. realtimeSinceStartup and
        /// smoothDeltaTime follow these steps, not the wall clock or a smoothed average.
        /// </summary>
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * s_TimeScale;
            time += deltaTime;
        }
        internal static void MarkLevelLoaded() { s_LevelLoadTime = time; }
        internal static void ResetAll()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = s_LevelLoadTime = 0f;
            frameCount = 0;
            s_TimeScale = 1f;
        }
    }
}

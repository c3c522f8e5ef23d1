// Plain stand-in for UnityEngine's Time (part of the engine this project's scripts run in): simulated clock advanced by EngineLoop in fixed steps, so runs repeat exactly.
namespace UnityEngine
{
    /// <summary>
    /// Keeps a simulated clock that the host drives. BeginFrame adds a step capped at
    /// maximumDeltaTime and scaled by timeScale, while BeginFixed and EndFixed bracket a fixed step
    /// during which time and deltaTime report the fixed clock.
    /// </summary>
    public static class Time
    {
        private static float s_TimeScale = 1f;
        private static float s_FixedDeltaTime = 0.02f;
        private static bool s_InFixed;
        private static float s_FrameDelta;
        private static float s_FrameUnscaledDelta;

        private static float s_Time;

        // Inside FixedUpdate the engine reports the fixed-step clock.
        public static float time
        {
            get { return s_InFixed ? fixedTime : s_Time; }
            private set { s_Time = value; }
        }

        public static float unscaledTime { get; private set; }

        public static float realtimeSinceStartup { get; private set; }

        public static float timeSinceLevelLoad
        {
            get { return s_Time - s_LevelLoadTime; }
        }

        private static float s_LevelLoadTime;

        public static float fixedTime { get; private set; }

        public static float fixedUnscaledTime { get; private set; }

        public static int frameCount { get; private set; }

        public static float deltaTime
        {
            get { return s_InFixed ? s_FixedDeltaTime : s_FrameDelta; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_InFixed ? fixedUnscaledDeltaTime : s_FrameUnscaledDelta; }
        }

        /// <summary>
        /// No smoothing here, unlike Unity: this is the last frame's scaled delta.
        /// </summary>
        public static float smoothDeltaTime
        {
            get { return s_FrameDelta; }
        }

        public static float fixedUnscaledDeltaTime
        {
            get { return s_TimeScale > 0f ? s_FixedDeltaTime / s_TimeScale : s_FixedDeltaTime; }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
        }

        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            s_FrameUnscaledDelta = step;
            float scaledStep = step < maximumDeltaTime ? step : maximumDeltaTime;
            s_FrameDelta = scaledStep * s_TimeScale;
            s_Time += s_FrameDelta;
            unscaledTime += step;
            realtimeSinceStartup += step;
        }

        internal static void BeginFixed()
        {
            s_InFixed = true;
            fixedTime += s_FixedDeltaTime;
            fixedUnscaledTime += fixedUnscaledDeltaTime;
        }

        internal static void EndFixed()
        {
            s_InFixed = false;
        }

        internal static void LevelLoaded()
        {
            s_LevelLoadTime = s_Time;
        }

        internal static void ResetInternal()
        {
            time = 0f;
            unscaledTime = 0f;
            realtimeSinceStartup = 0f;
            fixedTime = 0f;
            fixedUnscaledTime = 0f;
            frameCount = 0;
            s_LevelLoadTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_FrameDelta = 0f;
            s_FrameUnscaledDelta = 0f;
            s_InFixed = false;
            maximumDeltaTime = 0.3333333f;
        }
    }
}

// Stand-in for UnityEngine (Unity engine): Time, the frame clock advanced by EngineLoop.Step.
// Time values are simulated, not read from the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        // Kept in double so long runs of small steps do not drift.
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_Realtime;

        static float s_TimeScale = 1f;

        /// <summary>Scaled seconds since the start (sum of deltaTime).</summary>
        public static float time => (float)s_Time;

        /// <summary>Unscaled seconds since the start.</summary>
        public static float unscaledTime => (float)s_UnscaledTime;

        /// <summary>Simulated real seconds since the start (advances by the unscaled frame time).</summary>
        public static float realtimeSinceStartup => (float)s_Realtime;

        /// <summary>Scaled duration of the current frame.</summary>
        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        /// <summary>Multiplies the frame time that reaches deltaTime and time (0 pauses them).</summary>
        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = value < 0f ? 0f : value;
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * s_TimeScale;
            s_Time += deltaTime;
            s_UnscaledTime += dt;
            s_Realtime += dt;
            frameCount++;
        }

        internal static void ResetAll()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_Realtime = 0;
            s_TimeScale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}

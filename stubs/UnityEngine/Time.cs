// Stand-in for UnityEngine.Time: advanced by UnityStandIn.Engine.Step with a fixed frame time (no wall clock).
namespace UnityEngine
{
    public class Time
    {
        static float s_TimeScale = 1f;
        internal static double s_Unscaled, s_Scaled;     // kept in double so long runs do not drift
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)s_Scaled;
        public static float unscaledTime => (float)s_Unscaled;
        /// <summary>
        /// Equals unscaledTime here, the sum of frame steps; Unity's realtimeSinceStartup follows
        /// the wall clock even within a frame.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_Unscaled;
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get => s_TimeScale;
            set { if (value < 0f) throw new System.ArgumentException("Time.timeScale can't be negative"); s_TimeScale = value; }
        }

        internal static void Reset() { deltaTime = unscaledDeltaTime = 0f; s_Unscaled = s_Scaled = 0.0; frameCount = 0; s_TimeScale = 1f; }
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * s_TimeScale;
            s_Unscaled += dt;
            s_Scaled += deltaTime;
            frameCount++;
        }
    }
}

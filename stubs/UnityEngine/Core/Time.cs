// Stand-in for the Unity engine: Time, advanced by the frame loop from the real clock.
namespace UnityEngine
{
    public static class Time
    {
        static float s_Time, s_Unscaled, s_Delta, s_UnscaledDelta, s_LastReal = -1f;
        static int s_FrameCount;
        internal static float s_FixedTime;
        internal static bool s_InFixedStep;   // inside FixedUpdate: time is the fixed time, deltaTime the fixed step

        public static float time => s_InFixedStep ? s_FixedTime : s_Time;
        public static float deltaTime => s_InFixedStep ? fixedDeltaTime : s_Delta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => s_FrameCount;
        public static float realtimeSinceStartup => (float)EngineLoop.s_Clock.Elapsed.TotalSeconds;

        internal static void BeginFrame()
        {
            float now = realtimeSinceStartup;
            float dt = s_LastReal < 0f ? 0f : now - s_LastReal;
            s_LastReal = now;
            if (dt > maximumDeltaTime) dt = maximumDeltaTime;
            s_UnscaledDelta = dt;
            s_Unscaled += dt;
            s_Delta = dt * timeScale;
            s_Time += s_Delta;
            s_FrameCount++;
        }
    }
}

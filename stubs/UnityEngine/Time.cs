// Stand-in for UnityEngine.Time (Unity engine core): fixed 0.02 s steps driven by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Engine.s_time;
        public static float deltaTime => fixedDeltaTime;
        public static float unscaledDeltaTime => fixedDeltaTime;
        public static float fixedDeltaTime => 0.02f;
    }
}

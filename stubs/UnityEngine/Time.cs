// Stand-in for Unity's engine (UnityEngine): game time, advanced by the host's frames.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float unscaledTime { get; internal set; }

        public static float timeScale { get; set; } = 1f;
    }
}

// Stand-in for Unity's engine (UnityEngine): screen size, set by the host.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => EngineHost.screenWidth;

        public static int height => EngineHost.screenHeight;
    }
}

// Stand-in for Unity's engine (UnityEngine): a fixed screen size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;

        public static int height => 1080;
    }
}

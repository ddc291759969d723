// Stand-in for Unity's engine (UnityEngine): application state.
namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying => true;
    }
}

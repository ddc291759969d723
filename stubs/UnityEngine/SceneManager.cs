// Stand-in for Unity's engine (UnityEngine.SceneManagement): scenes are builders the host registers.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Core.sceneName);

        // Inside a frame the load waits for the frame's end.
        public static void LoadScene(string sceneName)
        {
            if (Core.inFrame)
            {
                Core.pendingScene = sceneName;
            }
            else
            {
                Core.Load(sceneName);
            }
        }
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }
}

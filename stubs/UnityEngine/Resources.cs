// Stand-in for Unity's engine (UnityEngine): assets the host registers under a path.
namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (!Core.resources.TryGetValue(path, out Object asset))
            {
                return null;
            }
            GameObject g = asset as GameObject ?? (asset as Component)?.go;
            return asset as T ?? (g is null ? null : g as T ?? g.GetComponent<T>());
        }
    }
}

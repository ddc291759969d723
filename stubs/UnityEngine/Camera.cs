// Stand-in for Unity's engine (UnityEngine): orthographic camera.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Any live camera qualifies here; Unity returns only the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Core.objects.SelectMany(g => g.comps).OfType<Camera>().FirstOrDefault(c => c.live);

        public float orthographicSize { get; set; } = 5f;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = 2f * orthographicSize / Screen.height;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * k, c.y + (position.y - Screen.height / 2f) * k, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = Screen.height / (2f * orthographicSize);
            return new Vector3(Screen.width / 2f + (position.x - c.x) * k, Screen.height / 2f + (position.y - c.y) * k, position.z - c.z);
        }
    }
}

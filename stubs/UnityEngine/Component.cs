// Stand-in for Unity's engine (UnityEngine): component base.
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public Transform transform => go.tr;

        public GameObject gameObject => go;

        public T GetComponent<T>() => go.GetComponent<T>();

        public T[] GetComponents<T>() => go.comps.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
    }
}

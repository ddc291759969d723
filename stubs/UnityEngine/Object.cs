// Stand-in for Unity's engine (UnityEngine): object model.
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal string nm;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.go.nm : nm; }
            set
            {
                if (this is Component c)
                    c.go.nm = value;
                else
                    nm = value;
            }
        }

        // Like Unity, a destroyed object compares equal to null.
        public static implicit operator bool(Object exists) => !(exists is null) && !exists.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Equals keeps plain reference equality, so a destroyed object does not Equals null here,
        /// while Unity's Equals follows the same null rule as ==.
        /// </summary>
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        internal Object Copy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => (T)Core.Clone(original, null, false, default, default);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Core.Clone(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Core.Clone(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Core.Clone(original, parent, true, position, rotation);

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Core.toDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj)
            {
                Core.DestroyNow(obj);
            }
        }

        // Only a root object is kept, as in Unity.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.go;
            if (g)
            {
                g.keep = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Core.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.comps.Prepend<Object>(g)).OfType<T>().ToArray();
        }
    }
}

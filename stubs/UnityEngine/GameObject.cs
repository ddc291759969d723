// Stand-in for Unity's engine (UnityEngine): game objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool keep;
        internal bool asset;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool rect)
        {
            nm = name;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            comps.Add(tr);
            Core.objects.Add(this);
        }

        public Transform transform => tr;

        /// <summary>
        /// Any int is stored here, while Unity logs an error and keeps the old layer when the value
        /// is outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => !asset && activeSelf && (tr.par is null || tr.par.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                activeSelf = value;
                Core.Refresh(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(Transform).IsAssignableFrom(typeof(T)))
            {
                if (typeof(T) == typeof(RectTransform) && !(tr is RectTransform))
                {
                    // Unity swaps the object's Transform for the RectTransform, keeping its place.
                    Transform old = tr;
                    tr = new RectTransform { go = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale, par = old.par };
                    if (!(old.par is null))
                    {
                        old.par.children[old.par.children.IndexOf(old)] = tr;
                    }
                    tr.children.AddRange(old.children);
                    tr.children.ForEach(c => c.par = tr);
                    comps[0] = tr;
                    old.destroyed = true;
                }
                return tr as T;
            }
            T added = (T)Activator.CreateInstance(typeof(T), true);
            added.go = this;
            comps.Add(added);
            if (added is MonoBehaviour mb)
            {
                Core.Sync(mb);
            }
            return added;
        }

        // As in Unity, only a component type or an interface can be asked for.
        public T GetComponent<T>()
        {
            if (!typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsInterface)
            {
                throw new ArgumentException("GetComponent requires that the requested component '" + typeof(T).Name + "' derives from MonoBehaviour or Component or is an interface.");
            }
            return comps.OfType<T>().FirstOrDefault();
        }

        // Like Unity's default, components of inactive objects are left out unless includeInactive.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (activeInHierarchy || includeInactive)
            {
                found.AddRange(comps.OfType<T>());
                foreach (Transform child in tr.children)
                {
                    child.go.Collect(found, includeInactive);
                }
            }
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (activeInHierarchy)
            {
                foreach (MonoBehaviour mb in comps.OfType<MonoBehaviour>().ToArray())
                {
                    Core.Call(mb, methodName, value);
                }
            }
        }
    }
}

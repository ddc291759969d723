// Stand-in for Unity's engine (UnityEngine): the player loop, lifecycle messages, cloning and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Core
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, List<(string message, float delay)>> animEvents = new Dictionary<string, List<(string, float)>>();
        internal static readonly List<(Animator animator, string message, float due)> animPending = new List<(Animator, string, float)>();
        internal static readonly Dictionary<string, float> rootMotions = new Dictionary<string, float>();
        internal static bool building, inFrame;
        internal static int frame;
        internal static string sceneName = "", pendingScene;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Message methods are found by name, any visibility, walking base classes.
        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            Type type = mb.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(Declared).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                methods[(type, name)] = m;
            }
            try
            {
                if (m != null)
                {
                    m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                }
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception in a message and goes on.
                EngineHost.errors++;
                Console.WriteLine("Exception in " + type.Name + "." + name + ": " + e.InnerException);
            }
        }

        internal static void Sync(MonoBehaviour mb)
        {
            if (!building && !mb.destroyed && mb.go.activeInHierarchy)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                if (mb.on && !mb.isOn && !mb.destroyed && mb.go.activeInHierarchy)
                {
                    mb.isOn = true;
                    Call(mb, "OnEnable");
                }
            }
            if (mb.isOn && !mb.live)
            {
                mb.isOn = false;
                Call(mb, "OnDisable");
            }
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                StopCoroutines(mb);
            }
        }

        internal static void Refresh(GameObject root)
        {
            foreach (GameObject g in Tree(root))
            {
                g.comps.OfType<MonoBehaviour>().ToList().ForEach(Sync);
            }
        }

        internal static List<GameObject> Tree(GameObject root)
        {
            List<GameObject> all = new List<GameObject> { root };
            for (int i = 0; i < all.Count; i++)
            {
                all.AddRange(all[i].tr.children.Select(t => t.go));
            }
            return all;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines.Where(c => ReferenceEquals(c.owner, mb)))
            {
                c.done = true;
            }
        }

        internal static void Step(float dt)
        {
            FlushDestroys();
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            frame++;
            inFrame = true;
            foreach (MonoBehaviour mb in Running(false))
            {
                mb.started = true;
                Call(mb, "Start");
            }
            // FixedUpdate runs exactly once per step with the scaled deltaTime, even at timeScale
            // 0; Unity runs it zero or more times per frame on Time.fixedDeltaTime and skips it
            // while timeScale is 0.
            Each("FixedUpdate");
            // Animators move with physics, before the bodies do (Unity's Animate Physics update mode).
            foreach (Animator animator in Object.FindObjectsOfType<Animator>())
            {
                animator.ApplyRootMotion();
            }
            Physics.Simulate(Time.deltaTime);
            Each("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && Ready(c))
                {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var e in animPending.ToArray())
            {
                // A destroyed animator's events are dropped; a live one's fire after coroutines
                // and reach parent objects too, whereas Unity calls them on the Animator's own
                // object during its animation update.
                if (e.animator.destroyed || Time.time >= e.due && e.animator.live)
                {
                    animPending.Remove(e);
                    // Sent to the animator's object and its parents.
                    for (Transform t = e.animator.destroyed ? null : e.animator.transform; !(t is null); t = t.par)
                    {
                        t.go.SendMessage(e.message);
                    }
                }
            }
            Each("LateUpdate");
            FlushDestroys();
            inFrame = false;
            Input.EndFrame();
            LoadPending();
        }

        static IEnumerable<MonoBehaviour> Running(bool started)
        {
            return objects.SelectMany(g => g.comps).OfType<MonoBehaviour>().Where(mb => mb.started == started).ToArray().Where(mb => mb.isOn && !mb.destroyed);
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in Running(true))
            {
                Call(mb, message);
            }
        }

        // Host input is handled like a frame's event step: loads and destroys come after it.
        internal static void Dispatch(Action events)
        {
            bool outside = !inFrame;
            inFrame = true;
            events();
            if (outside)
            {
                inFrame = false;
                FlushDestroys();
                LoadPending();
            }
        }

        static void LoadPending()
        {
            string scene = pendingScene;
            pendingScene = null;
            if (scene != null)
            {
                Load(scene);
            }
        }

        internal static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    EngineHost.errors++;
                    Console.WriteLine("Exception in coroutine of " + c.owner.GetType().Name + ": " + ex);
                    c.done = true;
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                }
                else if (e.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                }
                else
                {
                    c.wait = e.Current;
                    c.frame = frame;
                    if (c.wait is WaitForSeconds w)
                    {
                        c.until = Time.time + w.seconds;
                    }
                    else if (c.wait is WaitForSecondsRealtime r)
                    {
                        c.until = Time.unscaledTime + r.time;
                    }
                    return;
                }
            }
        }

        static bool Ready(Coroutine c)
        {
            if (frame <= c.frame)
            {
                return false;
            }
            switch (c.wait)
            {
                case WaitForSeconds _:
                    return Time.time >= c.until;
                case WaitForSecondsRealtime _:
                    return Time.unscaledTime >= c.until;
                case WaitUntil u:
                    return u.predicate();
                case Coroutine other:
                    return other.done;
                // Any other yielded value resumes on the next frame after Update, as null does in
                // Unity; Unity instead resumes WaitForFixedUpdate after physics and
                // WaitForEndOfFrame at the end of the frame.
                default:
                    return true;
            }
        }

        internal static void FlushDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject g)
            {
                Kill(Tree(g));
                g.tr.Attach(null);
            }
            else if (o is Component c)
            {
                // A Transform is silently kept; Unity refuses to destroy one and logs a message.
                if (!(c is Transform))
                {
                    Kill(new[] { c });
                    c.go.comps.Remove(c);
                }
            }
            else
            {
                o.destroyed = true;
            }
        }

        // OnDisable, then OnDestroy (for awoken scripts), then the objects are gone.
        static void Kill(IList<GameObject> all)
        {
            Kill(all.SelectMany(g => g.comps).ToArray());
            foreach (GameObject g in all)
            {
                g.destroyed = true;
            }
            objects.RemoveAll(g => g.destroyed);
        }

        static void Kill(Component[] comps)
        {
            MonoBehaviour[] scripts = comps.OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour mb in scripts.Where(mb => mb.isOn))
            {
                mb.isOn = false;
                Call(mb, "OnDisable");
            }
            foreach (MonoBehaviour mb in scripts.Where(mb => mb.awoken))
            {
                Call(mb, "OnDestroy");
            }
            foreach (Component c in comps)
            {
                c.destroyed = true;
            }
            scripts.ToList().ForEach(StopCoroutines);
        }

        internal static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: the host registered no such scene.");
                return;
            }
            List<GameObject> unloaded = objects.Where(g => g.tr.par is null && !g.keep).SelectMany(Tree).ToList();
            Kill(unloaded);
            sceneName = name;
            int kept = objects.Count;
            // Awake and OnEnable wait until the whole scene exists, then run in creation order.
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            foreach (Joint joint in objects.Skip(kept).SelectMany(g => g.comps).OfType<Joint>())
            {
                joint.ConfigureConnectedAnchor();
            }
            foreach (GameObject g in objects.ToArray())
            {
                g.comps.OfType<MonoBehaviour>().ToList().ForEach(Sync);
            }
        }

        internal static Object Clone(Object original, Transform parent, bool world, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source is null)
            {
                return original.Copy();
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, map);
            root.nm = source.nm + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c)
                {
                    foreach (FieldInfo f in Fields(c.GetType()))
                    {
                        f.SetValue(pair.Value, Remap(f.GetValue(c), map));
                    }
                }
            }
            Transform t = root.tr;
            t.Attach(parent);
            if (world)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent is null)
            {
                t.localPosition = source.tr.position;
                t.localRotation = source.tr.rotation;
            }
            if (!building)
            {
                Refresh(root);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.nm, source.tr is RectTransform) { layer = source.layer, activeSelf = source.activeSelf };
            map[source] = g;
            foreach (Component c in source.comps)
            {
                Component n = c is Transform ? g.tr : (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Transform ct)
                {
                    g.tr.localPosition = ct.localPosition;
                    g.tr.localRotation = ct.localRotation;
                    g.tr.localScale = ct.localScale;
                }
                else
                {
                    n.go = g;
                    g.comps.Add(n);
                }
                if (c is Behaviour b)
                {
                    ((Behaviour)n).on = b.on;
                }
                map[c] = n;
            }
            foreach (Transform child in source.tr.children)
            {
                CloneTree(child.go, map).tr.Attach(g.tr);
            }
            return g;
        }

        // Every instance field below the engine's own bases, private ones too; events are not copied.
        static FieldInfo[] Fields(Type type)
        {
            // Unity clones only serialized fields, public or marked SerializeField, so private
            // state that Unity resets is copied here.
            if (!fields.TryGetValue(type, out FieldInfo[] all))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(Declared).Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType)));
                }
                fields[type] = all = list.ToArray();
            }
            return all;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object clone) ? clone : o;
            }
            if (value is Array a && a.Rank == 1)
            {
                Array copy = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < a.Length; i++)
                    {
                        copy.SetValue(Remap(a.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            if (value is IList l && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in l)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Other reference values, such as instances of a Serializable class, stay shared with
            // the original; Unity gives the clone its own copy.
            return value;
        }
    }
}

// Stand-in for Unity's engine (UnityEngine): input that the host sets (keys, mouse button 0, one touch).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static bool pressed;
        internal static bool began;
        internal static bool ended;
        internal static bool moved;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// At most one touch, shared with mouse button 0, is ever reported here, unlike Unity,
        /// which counts every finger on the screen.
        /// </summary>
        public static int touchCount => pressed || ended ? 1 : 0;

        public static Touch[] touches => touchCount == 0 ? new Touch[0] : new[] { new Touch(phase) };

        static TouchPhase phase
        {
            get
            {
                if (ended)
                    return TouchPhase.Ended;
                if (began)
                    return TouchPhase.Began;
                return moved ? TouchPhase.Moved : TouchPhase.Stationary;
            }
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetMouseButtonDown(int button) => button == 0 && began;

        public static bool GetMouseButtonUp(int button) => button == 0 && ended;

        internal static void EndFrame()
        {
            down.Clear();
            began = ended = moved = false;
        }
    }

    public struct Touch
    {
        internal Touch(TouchPhase phase)
        {
            this.phase = phase;
        }

        public TouchPhase phase { get; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        Escape = 27,
        A = 97,
        D = 100
    }
}

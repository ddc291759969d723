// Stand-in for Unity's engine (UnityEngine): what the host (example, tests) drives the engine with.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string prefsPath = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt";
        // Exceptions the engine caught and logged (in messages and coroutines) since the last Reset.
        public static int errors;

        public static void Reset()
        {
            foreach (GameObject g in Core.objects)
            {
                g.destroyed = true;
                g.comps.ForEach(c => c.destroyed = true);
            }
            Core.objects.Clear();
            Core.coroutines.Clear();
            Core.toDestroy.Clear();
            Core.scenes.Clear();
            Core.resources.Clear();
            Core.animEvents.Clear();
            Core.animPending.Clear();
            Core.rootMotions.Clear();
            Core.sceneName = "";
            Core.pendingScene = null;
            Core.building = Core.inFrame = false;
            Time.time = Time.deltaTime = Time.unscaledTime = 0f;
            Time.timeScale = 1f;
            Input.held.Clear();
            Input.EndFrame();
            Input.pressed = false;
            Input.mousePosition = default;
            EventSystem.over = EventSystem.pressedOn = null;
            Physics.ResetState();
            PlayerPrefs.Clear();
            errors = 0;
        }

        public static void RegisterScene(string name, Action build) => Core.scenes[name] = build;

        // A registered prefab leaves the scene: it is not updated, found or unloaded.
        public static void RegisterResource(string path, Object asset)
        {
            GameObject g = asset as GameObject ?? (asset as Component)?.go;
            if (g)
            {
                g.asset = true;
                Core.Refresh(g);
                Core.objects.RemoveAll(Core.Tree(g).Contains);
            }
            Core.resources[path] = asset;
        }

        public static void RegisterAnimationEvent(string stateName, string message, float delay)
        {
            if (!Core.animEvents.TryGetValue(stateName, out var events))
            {
                Core.animEvents[stateName] = events = new List<(string, float)>();
            }
            events.Add((message, delay));
        }

        // The state's clip moves the animator's transform this far per second along world right.
        public static void RegisterRootMotion(string stateName, float distancePerSecond) => Core.rootMotions[stateName] = distancePerSecond;

        public static void Frames(int count, float dt = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
            {
                Core.Step(dt);
            }
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (!down)
            {
                Input.held.Remove(key);
            }
            else if (Input.held.Add(key))
            {
                Input.down.Add(key);
            }
        }

        public static void Press(Vector3 screenPos, GameObject ui = null)
        {
            Input.mousePosition = screenPos;
            Input.pressed = Input.began = true;
            Core.Dispatch(() => EventSystem.Press(ui));
        }

        public static void Move(Vector3 screenPos, GameObject ui = null)
        {
            Input.mousePosition = screenPos;
            Input.moved |= Input.pressed;
            Core.Dispatch(() => EventSystem.Hover(ui));
        }

        public static void Release(GameObject ui = null)
        {
            Input.pressed = false;
            Input.ended = true;
            Core.Dispatch(() => EventSystem.Release(ui));
        }

        public static void Click(GameObject ui)
        {
            Press(Input.mousePosition, ui);
            Release(ui);
        }
    }
}

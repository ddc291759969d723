using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// Registers the game's scenes and assets with the engine, and the host's scene helpers.
public static class Scenes
{
    // Seconds from playing "jump_from_position_blend" to its launch frame (StickmanPlayer.JumpCallback).
    public const float jumpLaunchDelay = 0.3f;

    // Again after every EngineHost.Reset, which clears the registrations.
    public static void Register()
    {
        EngineHost.RegisterScene("menu", Menu.Build);
        for (int n = 1; n <= ParkourGC.parkourLevelsCount; n++)
        {
            int level = n;
            EngineHost.RegisterScene("parkour_" + n, () => Parkour.Build(level));
        }
        for (int n = 1; n <= KillerGC.killerLevelsCount; n++)
        {
            int level = n;
            EngineHost.RegisterScene("killer_" + n, () => Killer.Build(level));
        }
        var transition = Build.Panel("SceneTransitionCanvas", null);
        transition.AddComponent<SceneTransitionCanvas>().animator = transition.AddComponent<Animator>();
        EngineHost.RegisterResource("UI/SceneTransitionCanvas", transition);
        EngineHost.RegisterAnimationEvent("jump_from_position_blend", "JumpCallback", jumpLaunchDelay);
        EngineHost.RegisterRootMotion("run", 4f);
    }

    // Starts a scene as the player would open it: no game events or slow motion left from before.
    public static void Load(string name)
    {
        GameEvents.UnregisterAllEvents();
        Time.timeScale = 1f;
        SceneManager.LoadScene(name);
    }

    // The first active object with that name.
    public static GameObject Find(string name)
    {
        return Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;
    }

    // Active and not faded out.
    public static bool Visible(Component c)
    {
        var renderer = c.GetComponent<CanvasRenderer>();
        return c.gameObject.activeInHierarchy && (renderer == null || renderer.GetAlpha() > 0f);
    }
}

using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// What every job test does: open a scene, click UI by name, read the screen.
public static class Play
{
    public static void Load(string scene)
    {
        Scenes.Load(scene);
        EngineHost.Frames(5);
    }

    public static void Click(string name)
    {
        EngineHost.Click(Find(name) ?? throw new InvalidOperationException("No active object named " + name));
    }

    public static GameObject Find(string name) => Scenes.Find(name);

    // The text of the active Text object with that name.
    public static string Text(string name) => Find(name).GetComponent<Text>().text;

    // Every visible text, one a line.
    public static string Texts()
    {
        return string.Join("\n", UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != "" && Scenes.Visible(t)).Select(t => t.text));
    }
}

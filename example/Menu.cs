using UnityEngine;
using static Build;

// The menu scene: a free stickman, taps spawn props.
public static class Menu
{
    public static void Build()
    {
        var gc = Common.Scene<MainMenuGC>(new Vector3(0f, 0f, 0f));
        Box("ground", null, new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 1f));
        gc.playerFollowTarget = Node("followTarget", null, new Vector3(0f, 1f, 0f)).transform;
        gc.menuCanvas = Panel("menu", Common.canvas).AddComponent<MenuCanvas>();
        Text("title", gc.menuCanvas.transform, "Stickman");
        gc.menuCanvas.spawnClickGroup = Panel("spawn_hint", gc.menuCanvas.transform);
        Text("spawn_text", gc.menuCanvas.spawnClickGroup.transform, "Tap anywhere to spawn a box");
        var box = Box("SpawnBox", null, default, new Vector3(1f, 1f, 1f), mapLayer);
        box.gameObject.AddComponent<Rigidbody>().mass = 5f;
        gc.randomSpawnables = new[] { Prefab("Menu/SpawnBox", box.transform) };
    }
}

/*
 * Builds the main menu scene on top of the common scene at the origin. It adds a ground strip, a
 * follow target for the controller, and three physics props registered as spawnable prefabs, each
 * with its size and mass. It also adds the skills, stunts, skins and coins shops, plus buttons
 * that open each shop or load the first parkour or killer level. Scene must run first, because the
 * shops and buttons are placed under Common.canvas and wired through Common.canvasManager.
 */
using UnityEngine;
using static Build;

// The menu scene: a free stickman, a wandering follow target, taps spawn props; buttons open the
// shops and load the first levels through the scene transition.
public static class Menu
{
    public static void Build()
    {
        var gc = Common.Scene<MainMenuGC>(new Vector3(0f, 0f, 0f));
        // 60 wide and centred 0.5 down, so its top is at y = 0 from x = -30 to 30, under the
        // player's feet.
        Box("ground", null, new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 1f));
        gc.playerFollowTarget = Node("followTarget", null, new Vector3(0f, 1f, 0f)).transform;
        gc.randomSpawnables = new[] { Prop("SpawnBox", new Vector3(1f, 1f, 1f), 5f), Prop("SpawnPlank", new Vector3(3f, 0.3f, 1f), 3f), Prop("SpawnCrate", new Vector3(2f, 2f, 1f), 10f) };
        gc.menuCanvas = Panel("menu", Common.canvas).AddComponent<MenuCanvas>();
        var t = gc.menuCanvas.transform;
        Text("title", t, "Stickman");
        gc.menuCanvas.spawnClickGroup = Panel("spawn_hint", t);
        Text("spawn_text", gc.menuCanvas.spawnClickGroup.transform, "Tap anywhere to spawn a box");

        var canvasManager = Common.canvasManager;
        var skills = Shops.Skills(Common.canvas);
        canvasManager.stuntShopManager = Shops.Stunts(Common.canvas);
        var skins = Shops.Skins(Common.canvas);
        var ui = canvasManager.inGameCanvasController;
        var coins = Shops.Coins(ui);
        // The lambdas read canvasManager.outfitCanvasManager and stuntShopManager at click time,
        // so they see whatever those fields hold then.
        Button("open_outfit", t, () => canvasManager.outfitCanvasManager.Activate(true), "Outfit");
        Button("open_skills", t, () => skills.FadeAlpha(true), "Skills");
        Button("open_stunts", t, () => canvasManager.stuntShopManager.gameObject.SetActive(true), "Stunts");
        Button("open_skins", t, () => skins.FadeAlpha(true), "Skins");
        Button("coins", t, () => { ui.FadeCoinsRandomAlpha(true); coins.GetCoinsValue(); }, "Free coins");
        Button("play_parkour", t, () => SceneTransitionCanvas.instance.LoadScene("parkour_1"), "Parkour");
        Button("play_killer", t, () => SceneTransitionCanvas.instance.LoadScene("killer_1"), "Killer");
    }

    static Transform Prop(string name, Vector3 size, float mass)
    {
        // Each prop is a map-layer box of the given size whose Rigidbody mass is set; the
        // registered path is "Menu/" plus the name.
        var box = Box(name, null, default, size, mapLayer);
        box.gameObject.AddComponent<Rigidbody>().mass = mass;
        return Prefab("Menu/" + name, box.transform);
    }
}

using UnityEngine;
using static Build;

// Killer level n: kill every enemy stickman.
public static class Killer
{
    public static void Build(int n)
    {
        var gc = Common.Scene<KillerGC>(new Vector3(0f, 0f, 0f));
        gc.levelData = new LevelData { id = n - 1, firstReward = 150, susequentReward = 30 };
        // The scene holds the weapon button only where the weapon may be used.
        Common.canvasManager.inGameCanvasController.weaponActivationButton.SetActive(gc.canUseWeapon);
        Box("ground", null, new Vector3(20f, -0.5f, 0f), new Vector3(80f, 1f, 1f));
    }
}

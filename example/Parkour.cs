using UnityEngine;
using static Build;

// Parkour level n: run, jump, fly the ragdoll to the finish.
public static class Parkour
{
    public static void Build(int n)
    {
        var gc = Common.Scene<ParkourGC>(new Vector3(0f, 0f, 0f));
        gc.levelData = new LevelData { id = n - 1, firstReward = 100, susequentReward = 20 };
        Box("ground", null, new Vector3(20f, -0.5f, 0f), new Vector3(80f, 1f, 1f));
        // Touching the finish with any limb ends the level as a win.
        var finish = Box("finish", null, new Vector3(40f, 1f, 0f), new Vector3(1f, 2f, 1f), mapLayer).gameObject.AddComponent<ColliderEventSender>();
        finish.eventType = ColliderEventSender.ColliderEventType.single;
        finish.collisionMask = 1 << playerLayer;
        finish.collisionEvent = new UnityEngine.Events.UnityEvent();
        finish.collisionEvent.AddListener(gc.ReachFinish);
    }
}

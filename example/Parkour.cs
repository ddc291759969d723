using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using static Build;

// Parkour level n: run, jump in the slow-motion run zone, fly the ragdoll to the finish wall.
// Map elements stand on the default flight path (arrow at 30 degrees): s speed-up, p piston,
// r ressort, b barrels, z zipline, o rope, w swings.
public static class Parkour
{
    static readonly string[] levels = { "", "s", "p", "r", "b", "z", "o", "pr", "w", "sb", "zo", "pb", "sr", "wo", "spb", "zr", "ob", "sw", "prb", "spo" };

    public static RunZoneTrigger runZone;

    public static void Build(int n)
    {
        // Built before the player: when a limb reaches it, the finish is told before the limb's hit.
        var finish = Box("finish", null, new Vector3(18f, 2.5f, 0f), new Vector3(1f, 5f, 1f), mapLayer);
        var gc = Common.Scene<ParkourGC>(new Vector3(0f, 0f, 0f));
        gc.levelData = new LevelData { id = n - 1, firstReward = 100, susequentReward = 20 };
        var player = Common.player;
        player.maxHealth = 20f;
        // Reusable: after a soft restart the level can be won again (the controller counts one end only).
        Sender(finish.gameObject, ColliderEventSender.ColliderEventType.reusable, gc.ReachFinish);
        Box("ground", null, new Vector3(20f, -0.5f, 0f), new Vector3(80f, 1f, 1f));

        // No weapon in parkour: the rotate buttons stand outside the weapon group and turn the jump arrow.
        var ui = Common.canvasManager.inGameCanvasController;
        ui.rotateLeftButton.transform.SetParent(ui.transform);
        ui.rotateRightButton.transform.SetParent(ui.transform);

        runZone = Add<RunZoneTrigger>("RunZone", null, new Vector3(8f, 0f, 0f));
        runZone.zoneStart = Node("start", runZone.transform, new Vector3(8f, 0f, 0f)).transform;
        runZone.zoneEnd = Node("end", runZone.transform, new Vector3(12f, 0f, 0f)).transform;
        runZone.runJumpDirectionArrow = Common.runJumpArrow;
        runZone.angleChangeSpeed = 100f;
        player.runZoneTrigger = runZone;
        Button("run_jump", ui.transform, runZone.GetJumpInput, "Jump!");

        // The camera zooms out as the run starts; level 9 has its own view, on the swings.
        if (n != 9)
        {
            Common.cameraFollow.defaultTempFollows.Add(new TempFollowSettings { targetCamSize = 10f, offset = new Vector3(5.73f, 0f, 0f), inTransitionTime = 1f, followTime = 0.5f, outTransitionTime = 0.5f });
        }

        string elements = levels[n - 1];
        if (elements.Contains('s')) SpeedUp();
        if (elements.Contains('p')) Piston();
        if (elements.Contains('r')) Ressort();
        if (elements.Contains('b')) Barrels();
        if (elements.Contains('z')) Zipline();
        if (elements.Contains('o')) Rope();
        if (elements.Contains('w')) Swings(n == 9);
    }

    // Pushes bodies in its box to the right.
    static void SpeedUp()
    {
        var speedUp = Add<SpeedUp>("speedup", null, new Vector3(11f, 2.5f, 0f));
        speedUp.force = 30f;
        speedUp.forceMask = 1 << playerLayer | 1 << mapLayer;
        // Only the box is read; it is no obstacle (the stand-in has no triggers).
        speedUp.zoneCollider = Box("zone", speedUp.transform, speedUp.transform.position, new Vector3(2f, 4f, 1f), mapLayer);
        speedUp.zoneCollider.enabled = false;
        speedUp.arrowColor1 = Color.white;
        speedUp.arrowColor2 = Color.yellow;
        speedUp.arrows = new SpriteRenderer[speedUp.arrowsCount];
        for (int i = 0; i < speedUp.arrowsCount; i++)
        {
            speedUp.arrows[i] = Node("arrow", speedUp.transform, speedUp.transform.position + new Vector3(i * speedUp.arrowsSpacing - 1f, 0f, 0f)).AddComponent<SpriteRenderer>();
        }
    }

    // A piston standing in the ground; a hit on its head extends it, and it returns by itself.
    static void Piston()
    {
        var piston = Add<Piston>("piston", null, new Vector3(13f, -0.3f, 0f));
        var body = Box("base", piston.transform, new Vector3(13f, -0.3f, 0f), new Vector3(1f, 0.6f, 1f), mapLayer);
        var head = Box("head", piston.transform, new Vector3(13f, 1.42f, 0f), new Vector3(0.8f, 0.3f, 1f), mapLayer);
        var rod = Box("rod", piston.transform, new Vector3(13f, -0.3f, 0f), new Vector3(1f, 0.2f, 1f), mapLayer);
        piston.pistonBase = body.gameObject.AddComponent<Rigidbody>();
        piston.pistonHead = head.gameObject.AddComponent<Rigidbody>();
        piston.pistonBase.isKinematic = piston.pistonHead.isKinematic = true;
        piston.pistonJoint = head.gameObject.AddComponent<ConfigurableJoint>();
        piston.pistonJoint.connectedBody = piston.pistonBase;
        (piston.pistonBaseCollider, piston.pistonHeadCollider, piston.pistonRodCollider) = (body, head, rod);
        (piston.pistonBaseT, piston.pistonHeadT, piston.pistonRodT) = (body.transform, head.transform, rod.transform);
        Sender(head.gameObject, ColliderEventSender.ColliderEventType.reusable, piston.OnPistonHeadCollision);
    }

    // A spring platform on a hinge: a player's hit drives its motor up, then back.
    static void Ressort()
    {
        var ressort = Add<Ressort>("ressort", null, new Vector3(15f, 1.75f, 0f));
        var platform = Box("platform", ressort.transform, new Vector3(15.5f, 1.68f, 0f), new Vector3(1.2f, 0.2f, 1f), mapLayer);
        platform.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        ressort.platformJoint = platform.gameObject.AddComponent<HingeJoint>();
        var trigger = platform.gameObject.AddComponent<RessortPlatform>();
        trigger.ressortRoot = ressort;
        trigger.playerMask = 1 << playerLayer;
    }

    // A barrel on a crate goes off when touched and sets off its neighbour; the third is too far.
    static void Barrels()
    {
        Box("crate", null, new Vector3(14.5f, 0.52f, 0f), new Vector3(1f, 1.04f, 1f));
        var first = Barrel(new Vector3(14.5f, 1.44f, 0f));
        Sender(first.gameObject, ColliderEventSender.ColliderEventType.single, first.Detonate);
        Barrel(new Vector3(15.8f, 0.4f, 0f));
        Barrel(new Vector3(19.5f, 0.4f, 0f));
    }

    static ExplosiveBarrel Barrel(Vector3 position)
    {
        var barrel = Box("barrel", null, position, new Vector3(0.6f, 0.8f, 1f), mapLayer).gameObject.AddComponent<ExplosiveBarrel>();
        barrel.explosionForce = 15f;
        barrel.explosionRadius = 4f;
        barrel.explosionUpwardsModifier = 0.5f;
        barrel.explosionDamage = 1f;
        barrel.explosionMask = 1 << playerLayer | 1 << mapLayer;
        barrel.explosionBlockMask = 1 << groundLayer;
        return barrel;
    }

    // The grab hangs on the line above the path; grabbed, it slides down from anchor to anchor.
    static void Zipline()
    {
        var root = Node("zipline", null, new Vector3(13.25f, 4.23f, 0f)).transform;
        var holder = Node("anchors", root, root.position).transform;
        foreach (var p in new[] { new Vector3(13.25f, 4.23f, 0f), new Vector3(13.7f, 1.6f, 0f), new Vector3(17f, 0.9f, 0f) })
        {
            var anchor = Box("anchor", holder, p, new Vector3(0.2f, 0.2f, 1f), mapLayer);
            anchor.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        }
        // The walker is the grab itself (the stand-in has no joint solver to hang one from the other); the
        // zipline comes first so that the restart of grab points resets it.
        var grab = Box("zipline_grab", root, root.position, new Vector3(0.4f, 0.4f, 1f), mapLayer).gameObject;
        var zipline = grab.AddComponent<BraneNor.Map.Zipline>();
        GrabPoint(grab);
        zipline.anchorsHolder = holder;
        zipline.connectionsHolder = Node("connections", root, root.position).transform;
        zipline.connectionPrefab = Prefab("Map/ZiplineConnection", Node("connection", null).transform);
        zipline.ziplineWalker = zipline.ziplineGrab = grab.GetComponent<Rigidbody>();
        zipline.ziplineWalkerT = grab.transform;
        zipline.walker = grab.AddComponent<ConfigurableJoint>();
        zipline.activateOnGrab = true;
        zipline.ziplineSwitchDstThreshold = 0.5f;
        zipline.updateRate = 0f;
        // As the editor leaves it: anchors read, walker placed, connections made.
        zipline.Rebuild();
    }

    // A rope of grab points hangs from a beam; a tripwire before it lets it go.
    static void Rope()
    {
        var rope = Add<Rope>("rope", null, new Vector3(15f, 5.5f, 0f));
        Box("beam", rope.transform, new Vector3(15f, 5.5f, 0f), new Vector3(1f, 0.2f, 1f));
        for (int i = 0; i < 5; i++)
        {
            GrabPoint(Box("rope_piece", rope.transform, new Vector3(15f, 5.1f - i * 0.6f, 0f), new Vector3(0.15f, 0.6f, 1f), mapLayer).gameObject).isKinematic = true;
        }
        Tripwire(14.2f, rope.ActivateRope);
        rope.minMaxPiecesMass = new Vector2(1f, 3f);
        rope.massCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    }

    // Two chains and a seat to grab; a tripwire before them sets them swinging (level 9 then shows the whole level).
    static void Swings(bool cameraView)
    {
        var swings = Add<Swings>("swings", null, new Vector3(16f, 6f, 0f));
        Box("beam", swings.transform, new Vector3(16f, 6f, 0f), new Vector3(2f, 0.2f, 1f));
        var pieces = new List<Rigidbody>();
        foreach (var (name, p, size) in new[] { ("chain", new Vector3(15.5f, 4.5f, 0f), new Vector3(0.1f, 3f, 1f)), ("chain", new Vector3(16.5f, 4.5f, 0f), new Vector3(0.1f, 3f, 1f)), ("seat", new Vector3(16f, 2.9f, 0f), new Vector3(1.2f, 0.2f, 1f)) })
        {
            var piece = GrabPoint(Box(name, swings.transform, p, size, mapLayer).gameObject);
            piece.isKinematic = true;
            pieces.Add(piece);
        }
        swings.swingsPieces = pieces.ToArray();
        swings.onActivateEvent = new UnityEvent();
        if (cameraView) swings.onActivateEvent.AddListener(swings.ActivateCameraViewOnParkourLevel9);
        Tripwire(15.2f, () => swings.ActivateSwings(true));
    }

    // A body the hands hold; its box is no obstacle (the stand-in has no collision layers).
    static Rigidbody GrabPoint(GameObject box)
    {
        box.GetComponent<Collider>().enabled = false;
        box.AddComponent<Grab>();
        return box.AddComponent<Rigidbody>();
    }

    // A small box at feet height on the flight path; reusable, as the element it sets off is reset on restart.
    static void Tripwire(float x, UnityAction action)
    {
        Sender(Box("tripwire", null, new Vector3(x, 1.72f, 0f), new Vector3(0.2f, 0.2f, 1f), mapLayer).gameObject, ColliderEventSender.ColliderEventType.reusable, action);
    }

    // A ColliderEventSender: the player's limbs touching it call action.
    static ColliderEventSender Sender(GameObject target, ColliderEventSender.ColliderEventType type, UnityAction action)
    {
        var sender = target.AddComponent<ColliderEventSender>();
        sender.eventType = type;
        sender.collisionMask = 1 << playerLayer;
        sender.collisionEvent = new UnityEvent();
        sender.collisionEvent.AddListener(action);
        return sender;
    }

    // What a player sees of the run and the map: the runner or ragdoll, the arrow, the camera, each element.
    public static string Show()
    {
        var player = StickmanPlayer.instance;
        if (!runZone || !player)
        {
            return "";
        }
        var physics = player.physicsAnimationController.physicsController;
        var spine = StickmanSkeletonUtils.GetPhysicsLimb(physics.physicsLimbs, "spine0").transform;
        var arrow = runZone.runJumpDirectionArrow.arrowObject;
        var camera = CameraFollow.instance.cam;
        string screen = "  runner at " + At(player.physicsAnimationController.animationController.transform.position) + "\n";
        // The ragdoll is on, with its colliders, from a jump until a restart hands over to the runner again.
        if (physics.gameObject.activeSelf && spine.GetComponent<Collider>().enabled)
        {
            screen = "  ragdoll at " + At(spine.position) + ", turned " + F(Mathf.DeltaAngle(0f, spine.rotation.eulerAngles.z)) + " deg";
            screen += (physics.isGrabbing ? ", holding on" : "") + (physics.physicsLimbs.Any(l => !l.hj) ? ", limbs split" : "") + "\n";
        }
        screen += "  run zone: " + runZone.state + (arrow.gameObject.activeSelf ? ", arrow " + F(arrow.rotation.eulerAngles.z) + " deg" : "") + "\n";
        if (Time.timeScale < 1f)
        {
            screen += "  slow motion: x" + F(Time.timeScale) + "\n";
        }
        screen += "  camera: size " + F(camera.orthographicSize) + "\n";
        foreach (var piston in Object.FindObjectsOfType<Piston>())
        {
            screen += "  piston: extension " + F(piston.pistonJoint.targetPosition.y) + "\n";
        }
        foreach (var ressort in Object.FindObjectsOfType<Ressort>())
        {
            string state = ressort.activated ? "hit" : "ready";
            screen += "  ressort: " + (ressort.platformJoint.useMotor ? "motor " + F(ressort.platformJoint.motor.targetVelocity) : state) + "\n";
        }
        foreach (var barrel in Object.FindObjectsOfType<ExplosiveBarrel>())
        {
            screen += "  barrel at " + At(barrel.transform.position) + "\n";
        }
        foreach (var zip in Object.FindObjectsOfType<BraneNor.Map.Zipline>())
        {
            screen += "  zipline: grab at " + At(zip.ziplineWalkerT.position) + " on anchor " + zip.anchors.FindIndex(a => a.rb == zip.walker.connectedBody) + "\n";
        }
        foreach (var rope in Object.FindObjectsOfType<Rope>())
        {
            screen += "  rope: " + (rope.activated ? "let go" : "hanging") + ", end at " + At(rope.transform.GetChild(5).position) + "\n";
        }
        foreach (var swings in Object.FindObjectsOfType<Swings>())
        {
            screen += "  swings: seat at " + At(swings.swingsPieces[2].position) + (swings.swingsPieces[2].isKinematic ? "" : ", swinging") + "\n";
        }
        return screen;
    }
}

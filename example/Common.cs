/*
 * Builds the parts every scene shares, in a fixed order: the game controller, then the managers,
 * the camera, the player with its weapon rig, and finally the UI canvas with its buttons wired to
 * the controller and player. The steps depend on earlier ones through the static fields. Player
 * reads cameraFollow, which Camera sets. The in-game UI reads player and its weapon system, and it
 * parents under canvas. Each call to Scene overwrites these fields, so a level builder must read
 * them after Scene returns and before another scene is built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// What every scene holds: managers, camera, player, UI canvas and the game controller.
// The parts of the scene last built are kept in the static fields for the scene builders.
public static class Common
{
    /// <summary>
    /// Force handed to the player by the Run button on every press.
    /// </summary>
    public const float runForce = 1f;
    public static StickmanPlayer player;
    public static CameraFollow cameraFollow;
    public static Transform canvas;
    public static CanvasManager canvasManager;
    public static Button jumpButton;
    public static RunJumpDirectionArrow runJumpArrow;

    static readonly string[] sounds = { "swoosh", "gun-shot", "explosion", "bone-crack", "SlowmotionIn", "SlowmotionOut", "impact-1", "impact-2", "scream-1", "scream-2" };

    // Every scene: the controller (first, so its Awake comes first), managers, camera, player at feet, canvas.
    public static T Scene<T>(Vector3 feet) where T : GameControllerBase
    {
        // Null parent puts the controller at the scene root, at the origin.
        var gc = Build.Add<T>("GameController", null);
        // A default LevelData so the controller always has one; level builders replace it after
        // Scene returns.
        gc.levelData = new LevelData();
        Managers();
        Camera(feet);
        Player(feet);
        Canvas(gc);
        // Set last, because player only exists once Player has run.
        gc.stickmanPlayer = player;
        return gc;
    }

    public static void Managers()
    {
        var root = Build.Node("Managers", null).transform;
        var effects = Build.Add<EffectsManager>("EffectsManager", root);
        effects.audioSource = effects.gameObject.AddComponent<AudioSource>();
        // Each name in sounds becomes a SoundUnit whose clip carries the same name, so the impact
        // and scream lists below refer to entries by name.
        foreach (var sound in sounds)
        {
            effects.sounds.Add(new EffectsManager.SoundUnit { name = sound, clip = Build.Clip(sound) });
        }
        effects.playerImpactSounds = new[] { "impact-1", "impact-2" };
        effects.playerScreamSounds = new[] { "scream-1", "scream-2" };
        // The particle objects are built at the scene root, not under Managers, and are registered
        // as resources under these paths.
        effects.particles.Add(Build.Prefab("Particles/DustParticle", Build.Add<DustParticle>("DustParticle", null).transform));
        effects.particles.Add(Build.Prefab("Particles/ExplosionParticle", Build.Add<ExplosionParticle>("ExplosionParticle", null).transform));
        Build.Add<SlowmotionManager>("SlowmotionManager", root);
        Build.Add<CoroutineManager>("CoroutineManager", root);
        Build.Add<InputManager>("InputManager", root);
        Build.Add<GameData>("GameData", root).outfitItemsPropertiesNames = Shops.properties;
        Build.Add<SerializedGameData>("SerializedGameData", root);
        Build.Add<UIFader>("UIFader", root);
    }

    public static CameraFollow Camera(Vector3 feet)
    {
        // The camera starts 3 right and 1 above the feet; z -10 keeps it in front of the z = 0
        // plane the game is built on.
        var cam = Build.Add<Camera>("Main Camera", null, feet + new Vector3(3f, 1f, -10f));
        cam.orthographicSize = 7f;
        cameraFollow = cam.gameObject.AddComponent<CameraFollow>();
        cameraFollow.cam = cam;
        // Same x and y as the start offset above, so following begins from where the camera
        // already stands.
        cameraFollow.followOffset = new Vector3(3f, 1f, 0f);
        cameraFollow.tempFollowCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        // An empty list rather than null, because Parkour adds its zoom-out settings to it after
        // Scene.
        cameraFollow.defaultTempFollows = new List<TempFollowSettings>();
        cameraFollow.paralaxLayers = new ParalaxLayer[0];
        return cameraFollow;
    }

    public static StickmanPlayer Player(Vector3 feet)
    {
        // Rig.Stickman returns the rig, and its parent is the player's root object, which carries
        // the player components.
        var rig = Rig.Stickman("Player", feet, Build.playerLayer, true);
        var root = rig.transform.parent;
        player = root.gameObject.AddComponent<StickmanPlayer>();
        player.physicsAnimationController = rig;
        player.equipmentHolder = root.GetComponent<EquipmentPlayerHolder>();
        player.playerCamera = cameraFollow;
        // One hit point by default; Parkour raises it to 20.
        player.maxHealth = 1f;
        player.minMaxRunAnimationSpeed = new Vector2(0.6f, 1.4f);

        // Weapon mode: the arms aim from the animated spine1; the gun fires along the holder's right.
        var weapons = root.gameObject.AddComponent<PlayerWeaponSystem>();
        player.playerWeaponSystem = weapons;
        weapons.player = player;
        weapons.physicsAnimationController = rig;
        var limbs = rig.animationController.GetSkeletonLimbs();
        var spine1 = limbs.GetSkeletonLimb("spine1").GetLimbTransform();
        weapons.head = limbs.GetSkeletonLimb("head").GetLimbTransform();
        // The aim holder hangs from spine1, 0.368 to its right, so it follows the animated body.
        weapons.armsIKHolder = Build.Node("armsIK", spine1, spine1.position + new Vector3(0.368f, 0f, 0f), Build.playerLayer).transform;
        weapons.rarmIK = Build.Node("rarmIK", weapons.armsIKHolder, weapons.armsIKHolder.position).transform;
        weapons.larmIK = Build.Node("larmIK", weapons.armsIKHolder, weapons.armsIKHolder.position).transform;
        weapons.resetGroup = new[] { weapons.rarmIK, weapons.larmIK };
        // The visible gun sits maxArmsRadius along the holder's x axis, at the end of the arms'
        // reach.
        weapons.playerWeapon = Gun("gun", weapons.armsIKHolder, weapons.armsIKHolder.position + new Vector3(weapons.maxArmsRadius, 0f, 0f));
        var rarm2 = rig.physicsController.physicsLimbs.GetSkeletonLimb("rarm2").GetLimbTransform();
        // A second gun rides on the ragdoll's lower right arm, for when the physics model is
        // showing.
        weapons.playerPhysicsModelWeapon = Gun("physicsGun", rarm2, rarm2.position);
        // Weapon mode starts off, with the IK holder and both guns hidden.
        weapons.armsIKHolder.gameObject.SetActive(false);

        runJumpArrow = Build.Add<RunJumpDirectionArrow>("RunJumpDirectionArrow", null, feet);
        runJumpArrow.arrowObject = Build.Node("arrow", runJumpArrow.transform, feet).transform;
        runJumpArrow.arrowObject.gameObject.AddComponent<SpriteRenderer>().sprite = Build.Sprite();
        runJumpArrow.arrowObject.gameObject.SetActive(false);
        Build.Add<JumpDirectionArrow>("JumpDirectionArrow", null, feet);
        return player;
    }

    static PlayerWeapon Gun(string name, Transform parent, Vector3 position)
    {
        var gun = Build.Add<PlayerWeapon>(name, parent, position, Build.playerLayer);
        // Bits 9, 10 and 11 give 512 + 1024 + 2048 = 3584, so shots can hit enemies, ground and
        // map but not the player's own layer.
        gun.shootMask = 1 << Build.enemyLayer | 1 << Build.groundLayer | 1 << Build.mapLayer;
        gun.gameObject.AddComponent<SpriteRenderer>().sprite = Build.Sprite();
        gun.gameObject.SetActive(false);
        return gun;
    }

    public static CanvasManager Canvas(GameControllerBase gc)
    {
        var root = Build.Panel("Canvas", null);
        root.AddComponent<CanvasScaler>();
        // canvas is set before InGame runs, because InGame parents its UI under it.
        canvas = root.transform;
        canvasManager = root.AddComponent<CanvasManager>();
        canvasManager.inGameCanvasController = InGame(gc);

        // The result panel starts hidden. Only its text and the next-level button are stored;
        // restart and main menu work through their click handlers alone.
        var result = Build.Panel("result", canvas, false).AddComponent<GameResultCanvas>();
        canvasManager.gameResultCanvas = result;
        result.resultText = Build.Text("result_text", result.transform);
        result.nextLevelButton = Build.Button("next_level", result.transform, gc.NextLevel, "Next level").gameObject;
        Build.Button("restart", result.transform, gc.RestartLevel, "Restart");
        Build.Button("main_menu", result.transform, gc.GotoMainMenu, "Main menu");

        var vote = Build.Panel("vote", canvas, false).AddComponent<VoteDialog>();
        canvasManager.voteDialog = vote;
        Build.Text("vote_text", vote.transform, "Enjoying the game? Rate it!");
        Build.Button("vote_rate", vote.transform, vote.Vote, "Rate");
        // Later only hides the dialog; Rate calls the dialog's own Vote.
        Build.Button("vote_close", vote.transform, () => vote.gameObject.SetActive(false), "Later");

        canvasManager.abilitiesCanvas = Build.Panel("abilities", canvas).AddComponent<AbilitiesCanvas>();
        Dialog();
        canvasManager.outfitCanvasManager = Shops.Outfit(canvas);
        return canvasManager;
    }

    static InGameCanvasController InGame(GameControllerBase gc)
    {
        var ui = Build.Panel("ingame", canvas).AddComponent<InGameCanvasController>();
        var t = ui.transform;
        ui.gameInfoBar = Build.Panel("info", t).AddComponent<GameInfoBar>();
        ui.gameInfoBar.levelInfoText = Build.Text("level", ui.gameInfoBar.transform);
        ui.lifesText = Build.Text("lives", t);
        ui.enemiesText = Build.Text("enemies", t);
        ui.moneyText = Build.Text("money", t);
        ui.healthText = Build.Text("health", t);
        // The local copy is captured by the button lambdas, so Run keeps driving this player even
        // if a later scene overwrites the player field.
        var p = player;
        Build.Button("run", t, () => p.RunJumpInput(new RunStartEventParams { runForce = runForce }), "Run");
        jumpButton = Build.Button("jump", t, p.GetJumpInput, "Jump");
        var weapons = p.playerWeaponSystem;
        ui.weaponActivationButton = Build.Button("weapon", t, weapons.ActivatePlayerWeapon1, "Weapon").gameObject;
        ui.weaponGroup = Build.Panel("weapon_group", t, false);
        ui.rotateLeftButton = RotateButton("weapon_left", ui.weaponGroup.transform);
        ui.rotateRightButton = RotateButton("weapon_right", ui.weaponGroup.transform);
        ui.coinsRandomGroup = Build.Panel("coins_random", t, false);
        ui.fadeExceptions = new CanvasRenderer[0];
        Build.Button("restart", t, gc.RestartLevel, "Restart");
        Build.Button("restart_hard", t, gc.RestartLevelHard, "Restart level");
        Build.Button("main_menu", t, gc.GotoMainMenu, "Main menu");
        Build.Button("skip_level", t, gc.SkipLevel, "Skip level");
        // For stuntCells = 3 this gives stunt_0 to stunt_2, labelled Stunt 1 to Stunt 3.
        for (int i = 0; i < Shops.stuntCells; i++)
        {
            // A fresh copy for each pass. The lambda captures cell, not i, so every button
            // activates its own index instead of the value i holds after the loop ends.
            int cell = i;
            Build.Button("stunt_" + i, t, () => ui.ActivateStunt(cell), "Stunt " + (i + 1));
        }
        return ui;
    }

    // Held down, turns the weapon aim (InGameCanvasController reads it each frame).
    static CustomButton RotateButton(string name, Transform parent)
    {
        return Build.Graphic<Image>(name, parent).gameObject.AddComponent<CustomButton>();
    }

    static void Dialog()
    {
        var dialog = Build.Panel("dialog", canvas).AddComponent<DialogWindow>();
        // The dialog's visible root starts hidden; its text and button groups hang below it
        // through rect.
        dialog.canvasRoot = Build.Panel("dialog_root", dialog.transform, false);
        dialog.rectRoot = Build.Panel("rect", dialog.canvasRoot.transform);
        dialog.dialogText = Build.Text("dialog_text", dialog.rectRoot.transform);
        dialog.defaultYesColor = Color.green;
        dialog.defaultNoColor = Color.red;
        dialog.defaultNeutralColor = Color.white;
        dialog.fadeExceptions = new CanvasRenderer[0];
        dialog.singleButtonGroup = DialogGroup("single", dialog.rectRoot.transform, "dialog_ok");
        dialog.doubleButtonGroup = DialogGroup("double", dialog.rectRoot.transform, "dialog_no", "dialog_yes");
    }

    static DialogWindow.DialogButtonGroup DialogGroup(string name, Transform parent, params string[] buttons)
    {
        var group = new DialogWindow.DialogButtonGroup { groupRoot = Build.Panel(name, parent), buttons = new List<DialogButton>() };
        foreach (var b in buttons)
        {
            var button = Build.Button(b, group.groupRoot.transform, null, "");
            // The empty label is non-null, so Build.Button creates a label Text child. GetChild(0)
            // reads that child, and a null label would leave no child to read.
            group.buttons.Add(new DialogButton { buttonComponent = button, buttonText = button.transform.GetChild(0).GetComponent<Text>(), buttonImage = button.GetComponent<Image>() });
        }
        return group;
    }
}

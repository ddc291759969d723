using System.Collections.Generic;
using BraneNor.WeaponIK;
using UnityEngine;
using static Build;

// Killer level n: kill every enemy stickman.
public static class Killer
{
    public static void Build(int n)
    {
        // The player starts on a ledge above the enemies.
        var gc = Common.Scene<KillerGC>(new Vector3(0f, 3f, 0f));
        gc.levelData = new LevelData { id = n - 1, firstReward = 150, susequentReward = 30 };
        // Every third level hands the player a gun; the scene holds the weapon button only there.
        gc.canUseWeapon = n % 3 == 0;
        Common.canvasManager.inGameCanvasController.weaponActivationButton.SetActive(gc.canUseWeapon);
        Box("ground", null, new Vector3(20f, -0.5f, 0f), new Vector3(80f, 1f, 1f));
        Box("ledge", null, new Vector3(-1f, 1.5f, 0f), new Vector3(3f, 3f, 1f));

        if (n % 4 == 0)
        {
            // A bar to catch on the way up (no obstacle: its collider is off).
            var bar = Box("grab", null, new Vector3(1.5f, 6f, 0f), new Vector3(0.3f, 0.3f, 1f), mapLayer);
            bar.enabled = false;
            bar.gameObject.AddComponent<Grab>();
        }
        var weapons = new[] { Weapon("pistol", 0.5f, 1f, 5f), Weapon("rifle", 0.9f, 0.5f, 4f) };
        // One or two enemies, one more every ten levels and one more where the gun helps; on the
        // ground or on platforms up to 3 high.
        int count = 1 + (n + 1) % 2 + (n - 1) / 10 + (gc.canUseWeapon ? 1 : 0);
        for (int i = 0; i < count; i++)
        {
            var feet = new Vector3(4.5f + 1.5f * i + n % 3 * 0.5f, (n + i) % 4, 0f);
            if (feet.y > 0f)
            {
                Box("platform_" + i, null, feet - new Vector3(0f, 0.25f, 0f), new Vector3(1.5f, 0.5f, 1f));
            }
            var type = (n + i) % 3 == 0 ? StickmanEnemyWeaponType.rifle : StickmanEnemyWeaponType.pistol;
            // Later levels give some enemies faster, harder-hitting guns.
            var custom = n > 15 && i % 2 == 0 ? new EnemyWeaponCustomSettings { fireInterval = 0.7f, bulletDamage = 8f } : null;
            Enemy("enemy_" + i, feet, type, weapons, custom);
        }
    }

    // A gun prefab: its muzzle sits length units along its right, the way it aims.
    static WeaponUnit Weapon(string name, float length, float fireInterval, float damage)
    {
        var weapon = Add<EnemyWeapon>(name, null, default, enemyLayer);
        weapon.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite();
        weapon.fireInterval = fireInterval;
        weapon.bulletDamage = damage;
        weapon.muzzle = Node("muzzle", weapon.transform, new Vector3(length, 0f, 0f), enemyLayer).transform;
        return new WeaponUnit { weaponName = name, weaponPrefab = Prefab("Weapons/" + name, weapon.transform) };
    }

    // An armed enemy standing at feet: both animated arms reach by IK for the anchors of the
    // weapon's pose, and the anchors turn with the aim.
    static void Enemy(string name, Vector3 feet, StickmanEnemyWeaponType type, WeaponUnit[] weapons, EnemyWeaponCustomSettings custom)
    {
        var rig = Rig.Stickman(name, feet, enemyLayer, false);
        var root = rig.transform.parent.gameObject;
        var enemy = root.AddComponent<StickmanEnemy>();
        enemy.physicsAnimation = rig;
        enemy.weaponType = type;
        enemy.customWeaponSettings = custom;
        enemy.health = 0.3f;
        var ik = root.AddComponent<StickmanWeaponIK>();
        rig.stickmanWeaponIK = ik;
        ik.animationController = rig.animationController;
        ik.weaponUnits = weapons;
        ik.doUpdateIK = true;
        ik.targetResolveDelay = 0.5f;
        // Shots stop at the player's limbs and the level, never at enemies.
        ik.shotBlockMask = 1 << playerLayer | 1 << groundLayer | 1 << mapLayer;

        var limbs = rig.animationController.GetSkeletonLimbs();
        var spine1 = limbs.GetSkeletonLimb("spine1").GetLimbTransform();
        ik.directionStartPoint = Node("aim", spine1, feet + new Vector3(0f, 1.66f, 0f), enemyLayer).transform;
        ik.anchorsHolder = Node("anchors", ik.directionStartPoint, ik.directionStartPoint.position, enemyLayer).transform;
        // Facing the player's side until the aiming starts.
        ik.anchorsHolder.localRotation = Quaternion.Euler(0f, 0f, 180f);
        ik.anchors = new List<IKAnchor>();
        var pistol = new IKAnchorsPose { poseName = "pistol", configuration = new List<IKAnchorConfiguration>() };
        var rifle = new IKAnchorsPose { poseName = "rifle", configuration = new List<IKAnchorConfiguration>() };
        foreach (var side in new[] { "r", "l" })
        {
            var upper = limbs.GetSkeletonLimb(side + "arm1").GetLimbTransform();
            var lower = limbs.GetSkeletonLimb(side + "arm2").GetLimbTransform();
            var arm = upper.gameObject.AddComponent<IKLimb2D>();
            arm.upper = upper;
            arm.lower = lower;
            arm.end = Node("hand", lower, lower.position - new Vector3(0f, 0.22f, 0f), enemyLayer).transform;
            var anchor = Add<IKAnchor>(side + "hand_anchor", ik.anchorsHolder, ik.anchorsHolder.position, enemyLayer);
            anchor.ikLimb2D = arm;
            arm.target = anchor.transform;
            arm.flip = side == "l";
            ik.anchors.Add(anchor);
            // Pistol: both hands on the grip; rifle: right hand on the grip, left on the barrel.
            pistol.configuration.Add(new IKAnchorConfiguration { anchor = anchor, localPosition = new Vector3(0.4f, side == "r" ? 0f : -0.04f, 0f) });
            rifle.configuration.Add(new IKAnchorConfiguration { anchor = anchor, localPosition = new Vector3(side == "r" ? 0.25f : 0.6f, 0f, 0f) });
        }
        ik.poses = new List<IKAnchorsPose> { pistol, rifle };
    }

    // What a killer level adds to the screen: each enemy, the player's weapon, slow motion and the camera.
    public static string Show()
    {
        string screen = "";
        foreach (var enemy in Object.FindObjectsOfType<StickmanEnemy>())
        {
            var target = enemy.physicsAnimation.stickmanWeaponIK.currentIKTarget.target;
            string aim = target ? ", aims at " + target.name : "";
            screen += "  " + enemy.name + ": " + (enemy.isDead ? "dead" : "health " + F(enemy.health) + aim) + "\n";
        }
        var player = StickmanPlayer.instance;
        if (screen == "" || !player)
        {
            return screen;
        }
        var weapons = player.playerWeaponSystem;
        var camera = CameraFollow.instance.cam;
        return screen + (player.physicsAnimationController.physicsController.isGrabbing ? "  player: holding on\n" : "")
            + (weapons.isActivatedWeapon ? "  weapon: aim " + F(weapons.currentRotationAngle) + " deg\n" : "")
            + (Time.timeScale < 1f ? "  slow motion: x" + F(Time.timeScale) + "\n" : "")
            + "  camera: size " + F(camera.orthographicSize) + " at " + F(camera.transform.position.x) + ", " + F(camera.transform.position.y) + "\n";
    }

}

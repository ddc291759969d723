using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// What every scene holds: managers, camera, player, UI canvas and the game controller.
// The parts of the scene last built are kept in the static fields for the scene builders.
public static class Common
{
    public const float runForce = 1f;
    public static StickmanPlayer player;
    public static CameraFollow cameraFollow;
    public static Transform canvas;
    public static CanvasManager canvasManager;
    public static Button jumpButton;
    public static RunJumpDirectionArrow runJumpArrow;

    static readonly string[] sounds = { "swoosh", "gun-shot", "explosion", "bone-crack", "SlowmotionIn", "SlowmotionOut", "impact-1", "impact-2", "scream-1", "scream-2" };
    static readonly string[] properties = { "bullet_protection", "collision_protection", "weight", "agility" };
    // Outfit items per type: name, price, properties in the order above; slot 0 is the default (nothing worn).
    static readonly (string type, string limb, (string name, int price, float[] values)[] items)[] outfits =
    {
        ("Hats", "head", new[] { ("No hat", 0, new[] { 0f, 0f, 0f, 0f }), ("Cap", 100, new[] { 0f, 0.1f, 0.05f, 0.2f }), ("Helmet", 300, new[] { 0.3f, 0.5f, 0.2f, 0f }) }),
        ("Armor", "spine1", new[] { ("No armor", 0, new[] { 0f, 0f, 0f, 0f }), ("Vest", 200, new[] { 0.4f, 0.2f, 0.3f, 0.1f }), ("Kevlar", 500, new[] { 0.8f, 0.4f, 0.6f, 0f }) }),
    };

    // Every scene: the controller (first, so its Awake comes first), managers, camera, player at feet, canvas.
    public static T Scene<T>(Vector3 feet) where T : GameControllerBase
    {
        var gc = Build.Add<T>("GameController", null);
        gc.levelData = new LevelData();
        Managers();
        Camera(feet);
        Player(feet);
        Canvas(gc);
        gc.stickmanPlayer = player;
        return gc;
    }

    public static void Managers()
    {
        var root = Build.Node("Managers", null).transform;
        var effects = Build.Add<EffectsManager>("EffectsManager", root);
        effects.audioSource = effects.gameObject.AddComponent<AudioSource>();
        foreach (var sound in sounds)
        {
            effects.sounds.Add(new EffectsManager.SoundUnit { name = sound, clip = Build.Clip(sound) });
        }
        effects.playerImpactSounds = new[] { "impact-1", "impact-2" };
        effects.playerScreamSounds = new[] { "scream-1", "scream-2" };
        effects.particles.Add(Build.Prefab("Particles/DustParticle", Build.Add<DustParticle>("DustParticle", null).transform));
        effects.particles.Add(Build.Prefab("Particles/ExplosionParticle", Build.Add<ExplosionParticle>("ExplosionParticle", null).transform));
        Build.Add<SlowmotionManager>("SlowmotionManager", root);
        Build.Add<CoroutineManager>("CoroutineManager", root);
        Build.Add<InputManager>("InputManager", root);
        Build.Add<GameData>("GameData", root).outfitItemsPropertiesNames = properties;
        Build.Add<SerializedGameData>("SerializedGameData", root);
        Build.Add<UIFader>("UIFader", root);
    }

    public static CameraFollow Camera(Vector3 feet)
    {
        var cam = Build.Add<Camera>("Main Camera", null, feet + new Vector3(3f, 1f, -10f));
        cam.orthographicSize = 7f;
        cameraFollow = cam.gameObject.AddComponent<CameraFollow>();
        cameraFollow.cam = cam;
        cameraFollow.followOffset = new Vector3(3f, 1f, 0f);
        cameraFollow.tempFollowCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        cameraFollow.defaultTempFollows = new List<TempFollowSettings>();
        cameraFollow.paralaxLayers = new ParalaxLayer[0];
        return cameraFollow;
    }

    public static StickmanPlayer Player(Vector3 feet)
    {
        var rig = Rig.Stickman("Player", feet, Build.playerLayer, true);
        var root = rig.transform.parent;
        player = root.gameObject.AddComponent<StickmanPlayer>();
        player.physicsAnimationController = rig;
        player.equipmentHolder = root.GetComponent<EquipmentPlayerHolder>();
        player.playerCamera = cameraFollow;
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
        weapons.armsIKHolder = Build.Node("armsIK", spine1, spine1.position + new Vector3(0.368f, 0f, 0f), Build.playerLayer).transform;
        weapons.rarmIK = Build.Node("rarmIK", weapons.armsIKHolder, weapons.armsIKHolder.position).transform;
        weapons.larmIK = Build.Node("larmIK", weapons.armsIKHolder, weapons.armsIKHolder.position).transform;
        weapons.resetGroup = new[] { weapons.rarmIK, weapons.larmIK };
        weapons.playerWeapon = Gun("gun", weapons.armsIKHolder, weapons.armsIKHolder.position + new Vector3(weapons.maxArmsRadius, 0f, 0f));
        var rarm2 = rig.physicsController.physicsLimbs.GetSkeletonLimb("rarm2").GetLimbTransform();
        weapons.playerPhysicsModelWeapon = Gun("physicsGun", rarm2, rarm2.position);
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
        gun.shootMask = 1 << Build.enemyLayer | 1 << Build.groundLayer | 1 << Build.mapLayer;
        gun.gameObject.AddComponent<SpriteRenderer>().sprite = Build.Sprite();
        gun.gameObject.SetActive(false);
        return gun;
    }

    public static CanvasManager Canvas(GameControllerBase gc)
    {
        var root = Build.Panel("Canvas", null);
        root.AddComponent<CanvasScaler>();
        canvas = root.transform;
        canvasManager = root.AddComponent<CanvasManager>();
        canvasManager.inGameCanvasController = InGame(gc);

        var result = Build.Panel("result", canvas, false).AddComponent<GameResultCanvas>();
        canvasManager.gameResultCanvas = result;
        result.resultText = Build.Text("result_text", result.transform);
        result.nextLevelButton = Build.Button("next_level", result.transform, gc.NextLevel, "Next level").gameObject;
        Build.Button("restart", result.transform, gc.RestartLevel, "Restart");
        Build.Button("main_menu", result.transform, gc.GotoMainMenu, "Main menu");

        var vote = Build.Panel("vote", canvas, false).AddComponent<VoteDialog>();
        canvasManager.voteDialog = vote;
        Build.Text("vote_text", vote.transform, "Enjoying the game? Rate it!");
        Build.Button("vote_close", vote.transform, () => vote.gameObject.SetActive(false), "Later");

        canvasManager.abilitiesCanvas = Build.Panel("abilities", canvas).AddComponent<AbilitiesCanvas>();
        Dialog();
        canvasManager.outfitCanvasManager = Outfit();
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
        var p = player;
        Build.Button("run", t, () => p.RunJumpInput(new RunStartEventParams { runForce = runForce }), "Run");
        jumpButton = Build.Button("jump", t, p.GetJumpInput, "Jump");
        var weapons = p.playerWeaponSystem;
        ui.weaponActivationButton = Build.Button("weapon", t, weapons.ActivatePlayerWeapon1, "Weapon").gameObject;
        ui.weaponGroup = Build.Panel("weapon_group", t, false);
        ui.rotateLeftButton = RotateButton("weapon_left", ui.weaponGroup.transform, weapons, -1);
        ui.rotateRightButton = RotateButton("weapon_right", ui.weaponGroup.transform, weapons, 1);
        ui.coinsRandomGroup = Build.Panel("coins_random", t, false);
        ui.fadeExceptions = new CanvasRenderer[0];
        Build.Button("restart", t, gc.RestartLevel, "Restart");
        Build.Button("restart_hard", t, gc.RestartLevelHard, "Restart level");
        Build.Button("main_menu", t, gc.GotoMainMenu, "Main menu");
        Build.Button("skip_level", t, gc.SkipLevel, "Skip level");
        return ui;
    }

    // Held down, turns the weapon aim (-1 counterclockwise, 1 clockwise).
    static CustomButton RotateButton(string name, Transform parent, PlayerWeaponSystem weapons, int direction)
    {
        var button = Build.Graphic<Image>(name, parent).gameObject.AddComponent<CustomButton>();
        button.AddEvent(CustomButton.CustomButtonEventType.pointer_down, e => weapons.rotationDirection = direction);
        button.AddEvent(CustomButton.CustomButtonEventType.pointer_up, e => weapons.rotationDirection = 0);
        return button;
    }

    static void Dialog()
    {
        var dialog = Build.Panel("dialog", canvas).AddComponent<DialogWindow>();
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
            group.buttons.Add(new DialogButton { buttonComponent = button, buttonText = button.transform.GetChild(0).GetComponent<Text>(), buttonImage = button.GetComponent<Image>() });
        }
        return group;
    }

    // The outfit shop stays active but invisible (alpha 0) until opened: OutfitCanvasManager.Initialize,
    // run by the player in every scene, collects the item buttons of active groups only.
    static OutfitCanvasManager Outfit()
    {
        var shop = Build.Panel("outfit", canvas).AddComponent<OutfitCanvasManager>();
        var t = shop.transform;
        shop.canvasCamera = Build.Add<Camera>("OutfitCanvasCamera", null);
        shop.outfitCamera = Build.Add<Camera>("OutfitCamera", null, new Vector3(-1000f, 1f, -10f));
        shop.canvasCamera.gameObject.SetActive(false);
        shop.outfitCamera.gameObject.SetActive(false);
        // The preview model: an animation rig only, far from the level.
        var model = Rig.Stickman("OutfitModel", new Vector3(-1000f, 0f, 0f), Build.uiLayer, false);
        model.enabled = false;
        model.physicsController.gameObject.SetActive(false);
        shop.animationController = model.animationController;

        shop.itemNameText = Build.Text("outfit_name", t);
        shop.itemPriceText = Build.Text("outfit_price", t);
        shop.itemIcon = Build.Graphic<Image>("outfit_icon", t);
        shop.moneyText = Build.Text("outfit_money", t);
        shop.unlockedItemBuyButton = Build.Button("outfit_equip", t, shop.PurchaseSelectedItem, "Equip").gameObject;
        shop.lockedItemBuyButton = Build.Button("outfit_buy", t, shop.PurchaseSelectedItem, "Buy").gameObject;
        Build.Button("outfit_close", t, () => shop.Activate(false), "Close");
        shop.propertyDisplayers = new List<OutfitPropertyDisplayer>();
        shop.totalPropertyDisplayers = new List<OutfitBarPropertyDisplayer>();
        foreach (var property in properties)
        {
            var displayer = Build.Panel("property_" + property, t).AddComponent<OutfitTextPropertyDisplayer>();
            displayer.propertyName = property;
            displayer.propertyValueText = Build.Text("value", displayer.transform);
            displayer.propertyIcon = Build.Graphic<Image>("icon", displayer.transform);
            shop.propertyDisplayers.Add(displayer);
            shop.totalPropertyDisplayers.Add(Build.Graphic<Image>("total_" + property, t).gameObject.AddComponent<OutfitBarPropertyDisplayer>());
        }

        int types = outfits.Length;
        shop.items = new List<OutfitItemTypeData>();
        shop.itemTypeGroups = new GameObject[types];
        shop.scrollRects = new ScrollRect[types];
        shop.contentHolders = new RectTransform[types];
        shop.selectionFrames = new RectTransform[types];
        shop.itemTypeSwitches = new RectTransform[types];
        shop.switchOffColor = Color.white;
        shop.switchOnColor = Color.yellow;
        shop.fadeExceptions = new CanvasRenderer[0];
        for (int i = 0; i < types; i++)
        {
            int type = i;
            var outfit = outfits[i];
            var group = Build.Panel("outfit_group_" + i, t);
            shop.itemTypeGroups[i] = group;
            shop.scrollRects[i] = group.AddComponent<ScrollRect>();
            var content = Build.Panel("content", group.transform);
            shop.contentHolders[i] = (RectTransform)content.transform;
            shop.selectionFrames[i] = (RectTransform)Build.Graphic<Image>("frame", content.transform).transform;
            shop.itemTypeSwitches[i] = (RectTransform)Build.Button("outfit_type_" + i, t, () => shop.SwitchToItemType(type), outfit.type).transform;
            var data = new OutfitItemTypeData { typeName = outfit.type, typeID = i, equipedItemID = i * OutfitCanvasManager.itemsTypeIDSeparator, itemsData = new OutfitItemData[outfit.items.Length] };
            data.selectedItemID = data.equipedItemID;
            shop.items.Add(data);
            for (int j = 0; j < outfit.items.Length; j++)
            {
                var item = outfit.items[j];
                int id = i * OutfitCanvasManager.itemsTypeIDSeparator + j;
                data.itemsData[j] = new OutfitItemData { outfitItemID = id, outfitItemName = item.name, price = item.price, properties = new List<OutfitSerializableFloatProperty>() };
                for (int k = 0; k < properties.Length; k++)
                {
                    data.itemsData[j].properties.Add(new OutfitSerializableFloatProperty(properties[k], item.values[k]));
                }
                if (j > 0)
                {
                    data.itemsData[j].outfitPrefab = OutfitPrefab(item.name, outfit.limb);
                }
                ItemButton(shop, content.transform, id);
            }
        }
        foreach (var renderer in shop.GetComponentsInChildren<CanvasRenderer>())
        {
            renderer.SetAlpha(0f);
        }
        return shop;
    }

    static void ItemButton(OutfitCanvasManager shop, Transform parent, int id)
    {
        var button = Build.Button("outfit_" + id, parent, null);
        var item = button.gameObject.AddComponent<OutfitItemButton>();
        button.onClick.AddListener(item.HandleClick);
        item.manager = shop;
        item.itemID = id;
        item.backgroundImage = button.GetComponent<Image>();
        item.itemImage = Build.Graphic<Image>("icon", button.transform);
        item.lockImage = Build.Graphic<Image>("lock", button.transform);
        item.equipedImage = Build.Graphic<Image>("equiped", button.transform);
        item.notificationImage = Build.Graphic<Image>("new", button.transform);
        item.notificationImage.gameObject.SetActive(false);
        item.itemPriceText = Build.Text("price", button.transform);
        item.statesColor = new OutfitItemButton.OutfitItemButtonStateColor
        {
            iconLockedColor = Color.black, backgroundLockedColor = new Color(0.5f, 0.5f, 0.5f),
            iconUnlockedColor = Color.white, backgroundUnlockedColor = Color.white,
            iconEquipedColor = Color.white, backgroundEquipedColor = Color.green
        };
    }

    // A worn piece: an OutfitItem with one sprite, placed on the limb's graphic.
    static Transform OutfitPrefab(string name, string limb)
    {
        var item = Build.Add<OutfitItem>(name, null);
        item.targetLimbName = limb;
        item.localRotation = Quaternion.identity;
        item.localScale = Vector3.one;
        Build.Node("sprite", item.transform).AddComponent<SpriteRenderer>().sprite = Build.Sprite();
        return Build.Prefab("Outfit/" + name, item.transform);
    }
}

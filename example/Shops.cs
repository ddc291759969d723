/*
 * Builds the canvas UI for the outfit shop, skills menu, stunt shop, skin canvas and coins group
 * from the static tables here, using the Build helpers for panels, texts, buttons and graphics.
 * Each builder wires its components to the manager it creates and returns that manager. Show reads
 * the live state back out of these components (worn items, skill colours, stunt cells, props,
 * animations, transitions) as text lines that Program.Screen appends to its snapshot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

// The shops and menus on the canvas: outfit shop (every scene), skills menu, stunt shop, skin canvas, random coins.
public static class Shops
{
    /// <summary>
    /// The order matters: each outfit item's values array is read by the same index, and one text
    /// displayer and one total bar are created per entry, in this order.
    /// </summary>
    public static readonly string[] properties = { "bullet_protection", "collision_protection", "weight", "agility" };
    // Outfit items per type: name, price, properties in the order above; slot 0 is the default (nothing worn).
    static readonly (string type, string limb, (string name, int price, float[] values)[] items)[] outfits =
    {
        ("Hats", "head", new[] { ("No hat", 0, new[] { 0f, 0f, 0f, 0f }), ("Cap", 100, new[] { 0f, 0.1f, 0.05f, 0.2f }), ("Helmet", 300, new[] { 0.3f, 0.5f, 0.2f, 0f }) }),
        ("Armor", "spine1", new[] { ("No armor", 0, new[] { 0f, 0f, 0f, 0f }), ("Vest", 200, new[] { 0.4f, 0.2f, 0.3f, 0.1f }), ("Kevlar", 500, new[] { 0.8f, 0.4f, 0.6f, 0f }) }),
    };
    // Skill tracks: price and value of each piece; piece 0 is the base level, used from the start.
    static readonly (int price, float value)[] jumpTrack = { (0, 1f), (100, 1.25f), (250, 1.5f), (500, 1.75f), (1000, 2f) };
    static readonly (int price, float value)[] rotateTrack = { (0, 1f), (80, 1.2f), (200, 1.4f), (400, 1.6f), (800, 1.8f) };
    /// <summary>
    /// Every blood level costs 0, so the blood track only ranges over values 1 to 4.
    /// </summary>
    static readonly (int price, float value)[] bloodTrack = { (0, 1f), (0, 2f), (0, 3f), (0, 4f) };
    // Stunts in the shop list: code, title, description, locked.
    public static readonly (string code, string title, string info, bool locked)[] stunts =
    {
        ("backflip", "Backflip", "Flip backwards in the air", false),
        ("frontflip", "Frontflip", "Flip forwards in the air", false),
        ("split", "Split", "Spread the legs mid-flight", true),
    };
    /// <summary>
    /// Used both as the "300$" price text and as each cell's unlockPrice.
    /// </summary>
    public const int stuntCellPrice = 300;
    /// <summary>
    /// Three cells; the builder marks cell 2, the last one, as blocked.
    /// </summary>
    public const int stuntCells = 3;

    // The outfit shop stays active but invisible (alpha 0) until opened; only the first type group is shown.
    public static OutfitCanvasManager Outfit(Transform canvas)
    {
        var shop = Panel("outfit", canvas).AddComponent<OutfitCanvasManager>();
        var t = shop.transform;
        shop.canvasCamera = Add<Camera>("OutfitCanvasCamera", null);
        // Placed at x = -1000, like the preview model, and 10 units back from it on z; both
        // cameras are built without a parent and switched off.
        shop.outfitCamera = Add<Camera>("OutfitCamera", null, new Vector3(-1000f, 1f, -10f));
        shop.canvasCamera.gameObject.SetActive(false);
        shop.outfitCamera.gameObject.SetActive(false);
        // The preview model: an animation rig only, far from the level.
        var model = Rig.Stickman("OutfitModel", new Vector3(-1000f, 0f, 0f), uiLayer, false);
        // Only the animation rig is needed for the preview, so the physics-animation component is
        // disabled and the physics limbs are deactivated.
        model.enabled = false;
        model.physicsController.gameObject.SetActive(false);
        shop.animationController = model.animationController;

        shop.itemNameText = Text("outfit_name", t);
        shop.itemPriceText = Text("outfit_price", t);
        shop.itemIcon = Graphic<Image>("outfit_icon", t);
        shop.moneyText = Text("outfit_money", t);
        // Both buttons call the same PurchaseSelectedItem; they differ only in their label and in
        // the field that holds them.
        shop.unlockedItemBuyButton = Button("outfit_equip", t, shop.PurchaseSelectedItem, "Equip").gameObject;
        shop.lockedItemBuyButton = Button("outfit_buy", t, shop.PurchaseSelectedItem, "Buy").gameObject;
        Button("outfit_close", t, () => shop.Activate(false), "Close");
        shop.propertyDisplayers = new List<OutfitPropertyDisplayer>();
        shop.totalPropertyDisplayers = new List<OutfitBarPropertyDisplayer>();
        foreach (var property in properties)
        {
            var displayer = Panel("property_" + property, t).AddComponent<OutfitTextPropertyDisplayer>();
            displayer.propertyName = property;
            displayer.propertyValueText = Text(property, displayer.transform);
            displayer.propertyIcon = Graphic<Image>("icon", displayer.transform);
            shop.propertyDisplayers.Add(displayer);
            // The total bars hang directly under the shop, not under the displayers, with one bar
            // per property in the same order.
            shop.totalPropertyDisplayers.Add(Graphic<Image>("total_" + property, t).gameObject.AddComponent<OutfitBarPropertyDisplayer>());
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
            // The loop variable is copied because the lambda at the switch button captures it;
            // capturing i itself would make every switch see its final value, types.
            int type = i;
            var outfit = outfits[i];
            // Only group 0 is created active, so the first item type is shown when the shop opens.
            var group = Panel("outfit_group_" + i, t, i == 0);
            shop.itemTypeGroups[i] = group;
            shop.scrollRects[i] = group.AddComponent<ScrollRect>();
            var content = Panel("content", group.transform);
            shop.contentHolders[i] = (RectTransform)content.transform;
            shop.selectionFrames[i] = (RectTransform)Graphic<Image>("frame", content.transform).transform;
            shop.itemTypeSwitches[i] = (RectTransform)Button("outfit_type_" + i, t, () => shop.SwitchToItemType(type), outfit.type).transform;
            // Item IDs are type * itemsTypeIDSeparator + slot, so type 1 slot 2 gets separator +
            // 2; equipped and selected both start at slot 0, the empty default.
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
                    // Values are paired with properties by index k, so each item's values array
                    // needs at least properties.Length entries.
                    data.itemsData[j].properties.Add(new OutfitSerializableFloatProperty(properties[k], item.values[k]));
                }
                // Slot 0 gets no prefab because it stands for nothing worn.
                if (j > 0)
                {
                    data.itemsData[j].outfitPrefab = OutfitPrefab(item.name, outfit.limb);
                }
                ItemButton(shop, content.transform, id, item.name);
            }
        }
        // Setting alpha to 0 makes Scenes.Visible reject the shop's texts and bars until it is
        // opened. GetComponentsInChildren skips inactive objects by default, so renderers in the
        // inactive type groups keep their alpha.
        foreach (var renderer in shop.GetComponentsInChildren<CanvasRenderer>())
        {
            renderer.SetAlpha(0f);
        }
        return shop;
    }

    static void ItemButton(OutfitCanvasManager shop, Transform parent, int id, string name)
    {
        var button = Button("outfit_" + id, parent, null, name);
        var item = button.gameObject.AddComponent<OutfitItemButton>();
        // The button is made with no action, and its click is routed to the item button's own
        // HandleClick instead.
        button.onClick.AddListener(item.HandleClick);
        item.manager = shop;
        item.itemID = id;
        item.backgroundImage = button.GetComponent<Image>();
        item.itemImage = Graphic<Image>("icon", button.transform);
        item.lockImage = Graphic<Image>("lock", button.transform);
        item.equipedImage = Graphic<Image>("equiped", button.transform);
        item.notificationImage = Graphic<Image>("new", button.transform);
        item.notificationImage.gameObject.SetActive(false);
        item.itemPriceText = Text("price", button.transform);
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
        // Created with no parent; the result is what Build.Prefab returns for the path
        // "Outfit/NAME".
        var item = Add<OutfitItem>(name, null);
        item.targetLimbName = limb;
        item.localRotation = Quaternion.identity;
        item.localScale = Vector3.one;
        Node("sprite", item.transform).AddComponent<SpriteRenderer>().sprite = Sprite();
        return Prefab("Outfit/" + name, item.transform);
    }

    // Inactive until opened (FadeAlpha(true)); buttons raise or lower each track.
    public static SkillsMenu Skills(Transform canvas)
    {
        // The third argument false creates the menu inactive.
        var menu = Panel("skills", canvas, false).AddComponent<SkillsMenu>();
        var t = menu.transform;
        menu.moneyText = Text("skills_money", t);
        menu.fadeExceptions = new CanvasRenderer[0];
        menu.jumpForceSkills = Track(jumpTrack);
        menu.rotateForceSkills = Track(rotateTrack);
        menu.bloodAmountSkills = Track(bloodTrack);
        menu.jumpForceSkillIndicator = Indicator("skill_jump", t, jumpTrack.Length);
        menu.rotateForceSkillIndicator = Indicator("skill_rotate", t, rotateTrack.Length);
        menu.bloodAmountSkillIndicator = Indicator("skill_blood", t, bloodTrack.Length);
        // Each pair of buttons steps its track up (+1) or down (-1) by one piece.
        Button("jump_up", t, () => menu.RollForceSkill(1), "+");
        Button("jump_down", t, () => menu.RollForceSkill(-1), "-");
        Button("rotate_up", t, () => menu.RollRotateSkill(1), "+");
        Button("rotate_down", t, () => menu.RollRotateSkill(-1), "-");
        Button("blood_up", t, () => menu.RollBloodSkill(1), "+");
        Button("blood_down", t, () => menu.RollBloodSkill(-1), "-");
        Button("skills_close", t, menu.Close, "Close");
        return menu;
    }

    static SkillPeace[] Track((int price, float value)[] track)
    {
        var pieces = new SkillPeace[track.Length];
        for (int i = 0; i < track.Length; i++)
        {
            // Piece 0 starts with state 2 and every other piece with state 0. For example,
            // jumpTrack gives five pieces: piece 0 is (state 2, price 0, value 1) and piece 1 is
            // (state 0, price 100, value 1.25).
            pieces[i] = new SkillPeace { id = i, state = i == 0 ? 2 : 0, price = track[i].price, value = track[i].value };
        }
        return pieces;
    }

    static SkillIndicator Indicator(string name, Transform parent, int levels)
    {
        var indicator = Panel(name, parent).AddComponent<SkillIndicator>();
        // One Image per level, so the indicator has as many slots as its track has pieces.
        indicator.skillIndicators = new Image[levels];
        for (int i = 0; i < levels; i++)
        {
            indicator.skillIndicators[i] = Graphic<Image>("level_" + i, indicator.transform);
        }
        indicator.lockedSkillColor = new Color(0.5f, 0.5f, 0.5f);
        indicator.unlockedSkillColor = Color.yellow;
        indicator.usedSkillColor = Color.green;
        indicator.nextPrice = Text(name + "_price", indicator.transform);
        return indicator;
    }

    // Inactive until opened: the stunt list on the left, the inventory cells in a row, the drag back
    // area; the last cell is blocked until bought. Positions are canvas units (the stunt drag uses them).
    public static StuntShopManager Stunts(Transform canvas)
    {
        var shop = Panel("stunts", canvas, false).AddComponent<StuntShopManager>();
        var t = shop.transform;
        shop.stuntInfoText = Text("stunt_info", t);
        shop.stuntButtons = new List<ShopStuntButton>();
        shop.stuntCells = new List<ShopStuntInventoryCell>();
        shop.stuntDefinitions = new List<SideShopStuntButtonDeffinition>();
        for (int i = 0; i < stunts.Length; i++)
        {
            var stunt = stunts[i];
            shop.stuntDefinitions.Add(new SideShopStuntButtonDeffinition { stuntCode = stunt.code, stuntTitle = stunt.title, stuntDescription = stunt.info, stuntImageLocation = "Stunts/" + stunt.code });
            // Stunt buttons are stacked at x = -700 and y = 300, 100, -100 for i = 0, 1, 2.
            var image = UI<Image>("stunt_" + stunt.code, t, new Vector2(-700f, 300f - 200f * i));
            var button = image.gameObject.AddComponent<ShopStuntButton>();
            button.manager = shop;
            button.stuntName = stunt.code;
            button.stuntImage = image;
            button.buttonDragRoot = (RectTransform)image.transform;
            button.returnToPositionSpeed = 3000f;
            // A linear curve from (0, 0) to (1, 1) for the return motion.
            button.returnToPositionMotionCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            button.statesColor = new StuntButtonStatesColors { lockedColor = new Color(0.5f, 0.5f, 0.5f), unlockedColor = Color.white, equipedColor = Color.green };
            button.lockImage = Graphic<Image>("lock", image.transform);
            // The lock image is shown only for entries flagged as locked; in the table above that
            // is just "split".
            button.lockImage.gameObject.SetActive(stunt.locked);
            button.notificationImage = Graphic<Image>("new", image.transform);
            button.notificationImage.gameObject.SetActive(false);
            Text("label", image.transform, stunt.title);
            shop.stuntButtons.Add(button);
        }
        for (int i = 0; i < stuntCells; i++)
        {
            // The cells are spaced 300 apart, at x = -200, 100 and 400.
            var cell = UI<Image>("cell_" + i, t, new Vector2(-200f + 300f * i, 0f)).gameObject.AddComponent<ShopStuntInventoryCell>();
            cell.manager = shop;
            cell.cellID = i;
            cell.rectTransform = (RectTransform)cell.transform;
            cell.blockedGroup = Panel("blocked", cell.transform);
            Text("cell_price", cell.blockedGroup.transform, stuntCellPrice + "$");
            cell.unlockPrice = stuntCellPrice;
            cell.isBlocked = i == 2;
            shop.stuntCells.Add(cell);
        }
        var dragBack = UI<Image>("stunt_drag_back", t, new Vector2(-700f, -400f));
        shop.dragBack = dragBack.gameObject.AddComponent<StuntShopDragBack>();
        shop.dragBack.stuntShopManager = shop;
        shop.dragBack.animator = dragBack.gameObject.AddComponent<Animator>();
        // The drag-back image itself is the only raycast target of the drag area.
        shop.dragBack.raycastTargets = new UnityEngine.UI.Graphic[] { dragBack };
        UI<Image>("stunt_side_mask", t, new Vector2(-700f, 0f)).gameObject.AddComponent<SideDragMask>();
        // Closing deactivates the shop directly, with no fade.
        Button("stunts_close", t, () => shop.gameObject.SetActive(false), "Close");
        return shop;
    }

    /// <summary>
    /// Builds the graphic and then positions it, which relies on the graphic's transform being a
    /// RectTransform.
    /// </summary>
    static T UI<T>(string name, Transform parent, Vector2 position) where T : UnityEngine.UI.Graphic
    {
        var graphic = Graphic<T>(name, parent);
        ((RectTransform)graphic.transform).anchoredPosition = position;
        return graphic;
    }

    // Inactive until opened; it only fades in and out.
    public static SkinCanvasManager Skins(Transform canvas)
    {
        var skins = Panel("skins", canvas, false).AddComponent<SkinCanvasManager>();
        skins.fadeExceptions = new CanvasRenderer[0];
        Text("skins_title", skins.transform, "Skins");
        // Closing fades the canvas out instead of deactivating it.
        Button("skins_close", skins.transform, () => skins.FadeAlpha(false), "Close");
        return skins;
    }

    // The in-game canvas' coins group: three digit slots and the total.
    public static RandomCoins Coins(InGameCanvasController ui)
    {
        // The coins group comes from the in-game canvas, so it must exist there; the components
        // are added to it rather than to a new panel.
        var group = ui.coinsRandomGroup;
        var coins = group.AddComponent<RandomCoins>();
        coins.randomSlots = new[] { Text("coin_0", group.transform), Text("coin_1", group.transform), Text("coin_2", group.transform) };
        coins.totalRewardText = Text("coins_total", group.transform);
        coins.notSetColor = new Color(0.5f, 0.5f, 0.5f);
        coins.setColor = Color.yellow;
        coins.audioSource = group.AddComponent<AudioSource>();
        // Both sounds are loaded by name through Build.Clip into the same group's AudioSource
        // fields.
        coins.coinRollSound = Clip("coin-roll");
        coins.coinWinSound = Clip("coin-win");
        return coins;
    }

    // What the menu and the shops show besides texts and bars: worn outfit pieces, skill levels,
    // stunt cells, the player's animation, spawned props, the menu's follow target and the scene
    // transition.
    public static string Show()
    {
        string screen = "";
        // Only items attached to a limb are listed, grouped by the name of that limb's top-level
        // object with "(Clone)" removed. A Cap on a rig rooted at "Player" prints "  worn by
        // Player: Cap".
        foreach (var worn in Object.FindObjectsOfType<OutfitItem>().Where(i => i.currentLimbParent).GroupBy(i => Root(i.currentLimbParent).name))
        {
            screen += "  worn by " + worn.Key + ": " + string.Join(", ", worn.Select(i => i.name.Replace("(Clone)", ""))) + "\n";
        }
        foreach (var skill in Object.FindObjectsOfType<SkillIndicator>().Where(Scenes.Visible))
        {
            // Each level image's colour is mapped to a word by Level, one word per level.
            screen += "  " + skill.name + ": " + string.Join(" ", skill.skillIndicators.Select(i => Level(skill, i.color))) + "\n";
        }
        foreach (var cell in Object.FindObjectsOfType<ShopStuntInventoryCell>().Where(Scenes.Visible))
        {
            // A blocked cell prints "blocked"; otherwise it prints its current stunt.
            screen += "  " + cell.name + ": " + (cell.isBlocked ? "blocked" : cell.currentCellStunt) + "\n";
        }
        // Any Rigidbody whose name starts with "Spawn" counts as a spawned prop, active ones only.
        foreach (var prop in Object.FindObjectsOfType<Rigidbody>().Where(b => b.name.StartsWith("Spawn")))
        {
            screen += "  prop " + prop.name + " at " + At(prop.transform.position) + "\n";
        }
        // Stays null when there is no player, and then the animation line is left out.
        string animation = StickmanPlayer.instance ? StickmanPlayer.instance.physicsAnimationController.animationController.animator.currentState : null;
        if (animation != null)
        {
            screen += "  player animation: " + animation + "\n";
        }
        // The follow target is reported only while the main menu's game controller is the current
        // one.
        if (GameControllerBase.instance is MainMenuGC menu)
        {
            screen += "  follow target at " + At(menu.playerFollowTarget.position) + "\n";
        }
        foreach (var transition in Object.FindObjectsOfType<SceneTransitionCanvas>())
        {
            screen += "  transition: " + transition.animator.currentState + "\n";
        }
        return screen;
    }

    /// <summary>
    /// Walks up the parents until it reaches a transform with none, which is the top of the
    /// hierarchy.
    /// </summary>
    static Transform Root(Transform t) => t.parent ? Root(t.parent) : t;

    /// <summary>
    /// Colours are compared exactly: the used colour gives "used", the unlocked colour gives
    /// "owned", and any other colour reads as "locked".
    /// </summary>
    static string Level(SkillIndicator skill, Color color)
    {
        if (color.Equals(skill.usedSkillColor))
        {
            return "used";
        }
        return color.Equals(skill.unlockedSkillColor) ? "owned" : "locked";
    }
}

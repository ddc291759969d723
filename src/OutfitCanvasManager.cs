/*
 * Runs the outfit shop screen. For each outfit type it keeps a list of item data whose ids encode
 * the type and the slot, and it loads and saves their purchase states and each type's equipped
 * item through PlayerPrefs. These states are mirrored onto item buttons, text and bar displayers
 * and a preview model. Most changes go through UpdateData, which reloads from PlayerPrefs, redraws
 * the UI and rebuilds the preview, so item state must be saved before it runs or the change is
 * overwritten. Initialize must run before the other methods, because it collects the buttons and
 * caches the property maximums they depend on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OutfitCanvasManager : MonoBehaviour
{
    /// <summary>
    /// Both cameras are switched on only while the screen is active, as set in Activate.
    /// </summary>
    public Camera canvasCamera;
    public Camera outfitCamera;
    public StickmanAnimationController animationController;
    [Header("UI")]
    public Text itemNameText;
    public Text itemPriceText;
    public Image itemIcon;
    /// <summary>
    /// Initialize fills this from every item type group, inactive ones included, so GetButton can
    /// find a button for any item id.
    /// </summary>
    public OutfitItemButton[] outfitItemButtons; 
    [Header("ItemsData")]
    public List<OutfitItemTypeData> items;
    /// <summary>
    /// An item id is the type index times this value plus the slot in itemsData, so id 203 means
    /// items[2].itemsData[3]. Slot 0 of each type is the default equipped item and puts nothing on
    /// the preview model.
    /// </summary>
    public const int itemsTypeIDSeparator = 100;

    /// <summary>
    /// Holds one preview instance per type. UpdateStickmanModel creates them, ClearStickmanModel
    /// unequips them, and a slot stays null when a type shows nothing.
    /// </summary>
    public OutfitItem[] currentModelEquipedItems;

    public Text moneyText;

    public GameObject unlockedItemBuyButton;
    public GameObject lockedItemBuyButton;

    [Header("Items Properties")]
    public List<OutfitPropertyDisplayer> propertyDisplayers;
    public List<OutfitBarPropertyDisplayer> totalPropertyDisplayers;
    /// <summary>
    /// For each property, the sum over all types of the largest item value. The current totals are
    /// divided by it so the bars show values from 0 to 1.
    /// </summary>
    public float[] maxPropertyValues;

    [Header("TypeSwitch")]
    public RectTransform[] selectionFrames;
    public ScrollRect[] scrollRects;
    public GameObject[] itemTypeGroups;
    public RectTransform[] itemTypeSwitches;
    public Color switchOffColor;
    public Color switchOnColor;
    /// <summary>
    /// Index of the type tab being shown. Only SwitchToItemType changes it, after the old tab has
    /// been restored.
    /// </summary>
    public int currentItemTypeID;
    public RectTransform[] contentHolders;

    [HideInInspector]
    public int currentEdtorItemID;

    /// <summary>
    /// Tells Awake and Activate whether to run Initialize or only UpdateData.
    /// </summary>
    private bool initialized;

    [Header("FadeSettings")]
    public CanvasRenderer[] fadeExceptions;

    /// <summary>
    /// Adds up the prices of every item in every type, counts the items and logs both numbers, then
    /// sets up or refreshes the screen.
    /// </summary>
    void Awake()
    {
        int a = 0, b = 0;
        for (int i = 0; i < items.Count; i++)
        {
            for (int j = 0; j < items[i].itemsData.Length; j++)
            {
                a += items[i].itemsData[j].price;
                b++;
            }
        }

        print(a + " " + b);

        if (!initialized)
        {
            Initialize();
        }
        else
        {
            UpdateData();
        }
    }

    /// <summary>
    /// Shows or hides the screen. This canvas fades one way, the in-game canvas fades the other
    /// way, and both cameras follow the flag.
    /// </summary>
    public void Activate(bool activate)
    {
        FadeAlpha(activate,null,0);
        CanvasManager.instance.inGameCanvasController.FadeAlpha(!activate,null,null);
        canvasCamera.gameObject.SetActive(activate);
        outfitCamera.gameObject.SetActive(activate);

        if (activate)
        {
            if (initialized)
                UpdateData();
            else
                Initialize();

            // Runs after the data is loaded, so the scroll reset and the switch to the first tab
            // redraw with current states.
            SetupOnActivate();
        }
        else
        {
            // On closing, gives the player's equipment back to its animation controller and
            // refreshes the in-game money text, which a purchase may have changed.
            GameControllerBase.instance.stickmanPlayer.equipmentHolder.EquipAnimationController();
            CanvasManager.instance.inGameCanvasController.UpdateMoneyText();
        }
    }

    public void SetupOnActivate()
    {
        // Scrolls every item list back to its top by setting the content's anchored y to 0.
        for (int i = 0; i < contentHolders.Length; i++)
        {
            Vector2 pos = contentHolders[i].anchoredPosition;
            pos.y = 0;

            contentHolders[i].anchoredPosition = pos;
        }

        SwitchToItemType(0);
    }

    public void Initialize()
    {
        // Set first, so later Activate calls refresh the data instead of rebuilding it.
        initialized = true;

        // On a repeat call, the preview items from the earlier run are unequipped before the slot
        // array is replaced.
        if (currentModelEquipedItems != null && currentModelEquipedItems.Length > 0)
        {
            ClearStickmanModel();
        }
        
        currentModelEquipedItems = new OutfitItem[items.Count];
        // Cached here because UpdateGraphics divides by these values.
        maxPropertyValues = CalculateMaxPropertyValues();

        List<OutfitItemButton> buttons = new List<OutfitItemButton>();

        // Buttons must be gathered before SwitchToItemType, because its UpdateData looks buttons
        // up by id through GetButton.
        for (int i = 0; i < itemTypeGroups.Length; i++)
        {
            buttons.AddRange(itemTypeGroups[i].GetComponentsInChildren<OutfitItemButton>(true));
        }

        outfitItemButtons = buttons.ToArray();
        SwitchToItemType(currentItemTypeID);
        UpdateData();
    }

    /// <summary>
    /// The order matters. LoadData resets states and selection from PlayerPrefs, and only then are
    /// the UI and the preview model drawn from that result.
    /// </summary>
    private void UpdateData()
    {
        LoadData();
        UpdateGraphics();
        UpdateStickmanModel();
    }

    private void UpdateGraphics()
    {
        OutfitItemData equipedItemData = GetItem(items[currentItemTypeID].equipedItemID);
        OutfitItemData selectedItemData = GetItem(items[currentItemTypeID].selectedItemID);

        // Each item of the shown type gets a button state that matches its purchase state, and a
        // price label such as "250$". GetButton must find a button for every id in this loop.
        for (int i = 0; i < items[currentItemTypeID].itemsData.Length; i++)
        {
            switch (items[currentItemTypeID].itemsData[i].state)
            {
                case OutfitItemPurchaseState.locked:
                    GetButton(items[currentItemTypeID].itemsData[i].outfitItemID).SetButtonState(OutfitItemButton.OutfitItemButtonState.locked);
                    break;
                case OutfitItemPurchaseState.unlocked:
                    GetButton(items[currentItemTypeID].itemsData[i].outfitItemID).SetButtonState(OutfitItemButton.OutfitItemButtonState.unlocked);
                    break;
                case OutfitItemPurchaseState.equiped:
                    GetButton(items[currentItemTypeID].itemsData[i].outfitItemID).SetButtonState(OutfitItemButton.OutfitItemButtonState.equiped);
                    break;
            }

            GetButton(items[currentItemTypeID].itemsData[i].outfitItemID).SetPrice(items[currentItemTypeID].itemsData[i].price + "$");
        }

        // Per-item text displayers are matched to the selected item's properties by name. A
        // property with no displayer of that name is skipped, and a displayer with no match keeps
        // its old value.
        for (int i = 0; i < selectedItemData.properties.Count; i++)
        {
            for (int j = 0; j < propertyDisplayers.Count; j++)
            {  
                if (selectedItemData.properties[i].GetPropertyName() == propertyDisplayers[j].PropertyName())
                {
                    propertyDisplayers[j].SetPropertyValue(selectedItemData.properties[i].GetValue());
                    break;
                }
            }
        }

        // The totals use the selected item of every type, so previewing a locked item changes the
        // bars. A property with a total of 30 and a maximum of 60 gives its bar 0.5.
        float[] currentProperties = CalculateCurrentItemsProperties();

        for (int i = 0; i < totalPropertyDisplayers.Count; i++)
        {
            totalPropertyDisplayers[i].SetPropertyValue(currentProperties[i] / maxPropertyValues[i]);
        }

        itemNameText.text = selectedItemData.outfitItemName;

        // A locked item shows its price and the purchase button. An unlocked or equipped item
        // shows "unlocked" and the other button.
        if (selectedItemData.state == OutfitItemPurchaseState.locked)
        {
            itemPriceText.text = selectedItemData.price + "$";
  
            unlockedItemBuyButton.SetActive(false);
            lockedItemBuyButton.SetActive(true);
        }
        else if (selectedItemData.state == OutfitItemPurchaseState.unlocked)
        {
            itemPriceText.text = "unlocked";
            unlockedItemBuyButton.SetActive(true);
            lockedItemBuyButton.SetActive(false);
        }
        else if (selectedItemData.state == OutfitItemPurchaseState.equiped)
        {
            itemPriceText.text = "unlocked";
            unlockedItemBuyButton.SetActive(true);
            lockedItemBuyButton.SetActive(false);
        }

        moneyText.text = GameData.instance.GetFormatedMoneyText();
    }

    /// <summary>
    /// Builds the player's prefab list from saved data only and leaves the items' states untouched.
    /// Each type uses its saved id, or type*100 when none is saved, and a type whose saved slot is
    /// 0 adds nothing.
    /// </summary>
    public List<Transform> PlayerCurrentEquipedItems()
    {
        List<Transform> transforms = new List<Transform>();
        for (int i = 0; i < items.Count; i++)
        {
           
            int equipedItem = PlayerPrefs.GetInt("type_item_" + i, itemsTypeIDSeparator * i);
            if (equipedItem % itemsTypeIDSeparator > 0)
            {
                transforms.Add(GetItem(equipedItem).outfitPrefab);
            }
        }
        return transforms;
    }

    /// <summary>
    /// Writes each item's state under its id and each type's equipped id under its type index. On
    /// load, the equipped mark comes from the type_item key, not from the state stored for each
    /// item.
    /// </summary>
    private void SaveData()
    {
        for (int i = 0; i < items.Count; i++)
        {
            for (int j = 0; j < items[i].itemsData.Length; j++)
            {
                PlayerPrefs.SetInt("outfit_items_" + items[i].itemsData[j].outfitItemID, (int)items[i].itemsData[j].state);
            }
        }

        for (int i = 0; i < items.Count; i++)
        {
            PlayerPrefs.SetInt("type_item_" + i, items[i].equipedItemID);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads back what SaveData wrote and makes it the live state. Missing keys read as 0.
    /// </summary>
    private void LoadData()
    {
        for (int i = 0; i < items.Count; i++)
        {
            for (int j = 0; j < items[i].itemsData.Length; j++)
            {
                // The first item of each type has its stored state raised to at least 1, so a
                // fresh save never leaves it at the default 0.
                if (j == 0)
                    items[i].itemsData[j].state = (OutfitItemPurchaseState)Mathf.Clamp(PlayerPrefs.GetInt("outfit_items_" + items[i].itemsData[j].outfitItemID, 0), 1, int.MaxValue);
                else
                    items[i].itemsData[j].state = (OutfitItemPurchaseState)PlayerPrefs.GetInt("outfit_items_" + items[i].itemsData[j].outfitItemID, 0);
            }
        }

        // For each type, the saved equipped id becomes both the equipped and the selected id; it
        // defaults to type*100, the type's first item. That item is marked equipped and the
        // selection frame moves onto its button. For example, a saved 203 marks
        // items[2].itemsData[3].
        for (int i = 0; i < itemTypeGroups.Length; i++)
        {
            int equipedItem = PlayerPrefs.GetInt("type_item_" + i, itemsTypeIDSeparator * i);
            items[i].equipedItemID = equipedItem;
            items[i].selectedItemID = equipedItem;
            items[i].itemsData[equipedItem % itemsTypeIDSeparator].state = OutfitItemPurchaseState.equiped;
            SetSelectionFrame(i, GetButton(items[i].selectedItemID));
        }

        // Pushes the protection and agility ratios to the player, based on the selection just
        // loaded.
        SetPlayerOutfitProperties();
    }

    private void SetPlayerOutfitProperties()
    {
        float bulletProtection = GetBulletProtectionPercent();
        float collisionProtection = GetCollisionProtectionPercent();
        float agility = GetAgilityPercent();

        var weights = CanvasManager.instance.outfitCanvasManager.GetWeights();

        GameControllerBase.instance.stickmanPlayer.collisionDamageOutfitProtectionPercent = collisionProtection;
        GameControllerBase.instance.stickmanPlayer.bulletDamageOutfitProtectionPercent = bulletProtection;
        GameControllerBase.instance.stickmanPlayer.agilityPercent = agility;
    }

    /// <summary>
    /// Calls Unequip on each preview item still held in a slot.
    /// </summary>
    public void ClearStickmanModel()
    {
        for (int i = 0; i < currentModelEquipedItems.Length; i++)
        {
            if (currentModelEquipedItems[i] != null)
            {
                currentModelEquipedItems[i].Unequip();
            }
        }
    }

    /// <summary>
    /// Rebuilds the preview from scratch. For each type whose selected slot is not 0, the slot's
    /// prefab is instantiated, equipped on the animation model and stored under the type index so
    /// the next clear can remove it.
    /// </summary>
    public void UpdateStickmanModel()
    {
        ClearStickmanModel();

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].selectedItemID % itemsTypeIDSeparator != 0)
            {
                OutfitItem item = Instantiate(items[i].itemsData[items[i].selectedItemID % itemsTypeIDSeparator].outfitPrefab).GetComponent<OutfitItem>();
                item.Equip(EquipTargetType.animation_model, animationController, null);
                currentModelEquipedItems[i] = item;
            }
        }
    }

    public void SetItemButtonState(int itemID, OutfitItemPurchaseState state)
    {

    }

    /// <summary>
    /// Passing -1 hides every frame and returns. Otherwise the type's frame is shown and, when a
    /// button is given, placed at that button's anchored position.
    /// </summary>
    public void SetSelectionFrame(int itemTypeGroup, OutfitItemButton button)
    {
        if (itemTypeGroup == -1)
        {
            foreach (RectTransform frame in selectionFrames)
                frame.GetComponent<Image>().enabled = false;
            return;
        }
        else
            selectionFrames[itemTypeGroup].GetComponent<Image>().enabled = true;


        if (button != null)
            selectionFrames[itemTypeGroup].anchoredPosition = button.GetComponent<RectTransform>().anchoredPosition;
    }

    /// <summary>
    /// The clicked id gives its type through id / 100. The item is selected and framed first, and
    /// then its state decides whether it is equipped or only previewed.
    /// </summary>
    public void HandleItemClick(int itemID, OutfitItemButton button)
    {
        OutfitItemData itemData = GetItem(itemID);

        items[itemID / itemsTypeIDSeparator].selectedItemID = itemID;
        SetSelectionFrame(itemID / itemsTypeIDSeparator, GetButton(itemID));

        // Clicking an owned item that is not worn equips it at once. The type's previous item
        // drops back to unlocked, the new id is saved as equipped, and UpdateData reloads the
        // data, which marks the new item equipped.
        if (itemData.state == OutfitItemPurchaseState.unlocked)
        {
            int lastEquipedItemID = items[itemID / itemsTypeIDSeparator].equipedItemID;
            items[lastEquipedItemID / itemsTypeIDSeparator].itemsData[lastEquipedItemID % itemsTypeIDSeparator].state = OutfitItemPurchaseState.unlocked;
            items[itemID / itemsTypeIDSeparator].equipedItemID = itemID;

            SaveData();
            UpdateData();
        }
        else if (itemData.state == OutfitItemPurchaseState.locked)
        {
            UpdateGraphics();
            UpdateStickmanModel();
        }
        else if (itemData.state == OutfitItemPurchaseState.equiped)
        {
            UpdateGraphics();
            UpdateStickmanModel();
        }
    }

    /// <summary>
    /// Works on the selected item of the shown tab. The type's equipped id is read before any
    /// change, so the dialog callback can set that item back to unlocked.
    /// </summary>
    public void PurchaseSelectedItem()
    {
        int itemID = items[currentItemTypeID].selectedItemID;
        int lastEquipedItemID = items[itemID / itemsTypeIDSeparator].equipedItemID;

        OutfitItemData itemData = GetItem(itemID);

        // An unlocked item is equipped the same way as in HandleItemClick. An equipped item
        // matches no branch, and nothing happens.
        if (itemData.state == OutfitItemPurchaseState.unlocked)
        {
            items[lastEquipedItemID / itemsTypeIDSeparator].itemsData[lastEquipedItemID % itemsTypeIDSeparator].state = OutfitItemPurchaseState.unlocked;
            items[itemID / itemsTypeIDSeparator].equipedItemID = itemID;

            SaveData();
            UpdateData();
        }
        else if (itemData.state == OutfitItemPurchaseState.locked)
        {
            // With enough money, a Yes/No dialog opens and nothing changes until Yes is pressed.
            // Yes pays the price, marks the new item equipped and the old one unlocked, makes the
            // new one both equipped and selected, then saves and reloads.
            if (GameData.instance.money >= itemData.price)
            {
                DialogWindow.instance.ShowWindow("Do you want to purchase " + itemData.outfitItemName + " for " + itemData.price + "$ ?",
                    new DialogButtonSettings[]
                    {
                        new DialogButtonSettings()
                        {
                            buttonText = "No", buttonColor = DialogWindow.instance.defaultNoColor, action = () =>
                            {
                            }
                        },
                        new DialogButtonSettings()
                        {
                            buttonText = "Yes", buttonColor = DialogWindow.instance.defaultYesColor, action = () =>
                            {
                                GameData.instance.money -= itemData.price;
                                items[itemID / itemsTypeIDSeparator].itemsData[itemID % itemsTypeIDSeparator].state = OutfitItemPurchaseState.equiped;
                                items[lastEquipedItemID / itemsTypeIDSeparator].itemsData[lastEquipedItemID % itemsTypeIDSeparator].state = OutfitItemPurchaseState.unlocked;
                                items[itemID / itemsTypeIDSeparator].equipedItemID = itemID;
                                items[itemID / itemsTypeIDSeparator].selectedItemID = itemID;

                                SaveData();
                                UpdateData();
                            }
                        }
                    });
            }
            else
            {
                // Without enough money, only a notification is shown and no state changes.
                DialogWindow.instance.ShowDefaultNotification("Don't have enough money!", "OK", () =>
                {

                });
            }
        }
    }

    /// <summary>
    /// Searches all collected buttons one by one and returns null when no button has this id.
    /// </summary>
    public OutfitItemButton GetButton(int id)
    {
        for (int i = 0; i < outfitItemButtons.Length; i++)
        {
            if (outfitItemButtons[i].itemID == id)
            {
                return outfitItemButtons[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Splits the id into type and slot, so 105 reads items[1].itemsData[5]. An id whose type or
    /// slot is out of range throws.
    /// </summary>
    public OutfitItemData GetItem(int id)
    {
        return items[id / itemsTypeIDSeparator].itemsData[id % itemsTypeIDSeparator];
    }

    /// <summary>
    /// Finds an item by its position in the flattened list of all types. With 5 items in type 0 and
    /// 4 in type 1, order 7 skips type 0 (7-5=2) and returns items[1].itemsData[2]. An order past
    /// the end returns default(OutfitItemData).
    /// </summary>
    public OutfitItemData GetItemByOrder(int orderID)
    {
        if (orderID >= items[0].itemsData.Length)
        {
            int leftOver = orderID;
            int firstID = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if ((leftOver - items[i].itemsData.Length) < 0)
                {
                    return items[firstID].itemsData[leftOver];
                }
                else
                {
                    leftOver -= items[i].itemsData.Length;
                    firstID++;
                }
            }

            return default(OutfitItemData);
        }

        // An order inside the first type equals the item's id there, so GetItem returns the same
        // item.
        return GetItem(orderID);
    }

    /// <summary>
    /// Switching to the tab already shown skips the group toggle, but still resets the selection
    /// and redraws.
    /// </summary>
    public void SwitchToItemType(int typeID)
    {
        if (typeID != currentItemTypeID)
        {
            itemTypeGroups[currentItemTypeID].SetActive(false);
            itemTypeGroups[typeID].SetActive(true);
        }

        // The new list opens at the old list's scroll position.
        scrollRects[typeID].verticalNormalizedPosition = scrollRects[currentItemTypeID].verticalNormalizedPosition;

        // Both the type being left and the new type drop any preview and go back to their equipped
        // item.
        items[currentItemTypeID].selectedItemID = items[currentItemTypeID].equipedItemID;
        items[typeID].selectedItemID = items[typeID].equipedItemID;

        // The active tab is moved to the end of its siblings so it draws over the others.
        itemTypeSwitches[currentItemTypeID].SetAsFirstSibling();
        itemTypeSwitches[currentItemTypeID].GetComponent<Image>().color = switchOffColor;

        itemTypeSwitches[typeID].SetAsLastSibling();
        itemTypeSwitches[typeID].GetComponent<Image>().color = switchOnColor;

        currentItemTypeID = typeID;

        UpdateData();
    }

    /// <summary>
    /// Ratio of the summed first property of the selected items to that property's maximum. For 12
    /// out of 40 it returns 0.3.
    /// </summary>
    public float GetBulletProtectionPercent()
    {
        float[] currentProperties = CalculateCurrentItemsProperties();
        float[] maxProperties = CalculateMaxPropertyValues();

        return currentProperties[0] / maxProperties[0];
    }

    public float GetCollisionProtectionPercent()
    {
        float[] currentProperties = CalculateCurrentItemsProperties();
        float[] maxProperties = CalculateMaxPropertyValues();

        return currentProperties[1] / maxProperties[1];
    }

    /// <summary>
    /// Maps each type index to the third property value of that type's equipped item.
    /// </summary>
    public Dictionary<int,float> GetWeights()
    {
        Dictionary<int, float> weightsMap = new Dictionary<int, float>();
        for (int i = 0; i < items.Count; i++)
        {
            weightsMap.Add(i, GetItem(items[i].equipedItemID).properties[2].GetValue());
        }
        return weightsMap;
    }

    /// <summary>
    /// The same ratio, for the fourth property.
    /// </summary>
    public float GetAgilityPercent()
    {
        float[] currentProperties = CalculateCurrentItemsProperties();
        float[] maxProperties = CalculateMaxPropertyValues();

        return currentProperties[3] / maxProperties[3];
    }

    /// <summary>
    /// Adds the properties of every type's selected item, slot by slot, into four totals. Property
    /// order must therefore match across items, and no item may have more than four properties.
    /// </summary>
    float[] CalculateCurrentItemsProperties()
    {
        float[] currentProperties = new float[4];
        for (int i = 0; i < items.Count; i++)
        {
            OutfitItemData data = GetItem(items[i].selectedItemID);

            for (int j = 0; j < data.properties.Count; j++)
            {
                currentProperties[j] += data.properties[j].GetValue();
            }
        }
        return currentProperties;
    }

    /// <summary>
    /// For each type, finds the largest value of each of the four properties among its items, then
    /// adds these maximums across types. Types whose maximums for a property are 10 and 20 give 30.
    /// Every item needs at least four properties.
    /// </summary>
    float[] CalculateMaxPropertyValues()
    {
        int propertyCount = 4;
        bool[] done = new bool[propertyCount];

        string[] propertiesNames = GameData.instance.outfitItemsPropertiesNames;

        float[] maximums = new float[propertyCount];

        for (int i = 0; i < items.Count; i++)
        {
            done = new bool[propertyCount];
            float[] localMaximum = new float[propertyCount];

            for (int j = 0; j < propertyCount; j++)
            {
                int winnerid = -1;
                float value = float.MinValue;

                for (int l = 0; l < items[i].itemsData.Length; l++)
                {
                    for (int m = 0; m < items[i].itemsData.Length; m++)
                    {
                        if (items[i].itemsData[m].properties[j].GetValue() > value)
                        {
                            value = items[i].itemsData[m].properties[j].GetValue();
                            winnerid = m;
                        }
                    }
                }

                localMaximum[j] = value;
            }


            for (int j = 0; j < maximums.Length; j++)
            {
                maximums[j] += localMaximum[j];
            }
        }

        return maximums;
    }

    /// <summary>
    /// fadeType 0 fades over 0.3 s, 1 fades over 0.1 s, and any other value does nothing. The
    /// target defaults to this object. True fades in from 0 and activates it, false fades out, and
    /// fadeExceptions are passed on in both cases.
    /// </summary>
    public void FadeAlpha(bool inOrOut,GameObject target = null, int fadeType = 0)
    {
        if (fadeType == 0)
        {
            UIFader.instance.Fade(new FadeSettings()
            {
                fadeGroupRoot = target == null ? gameObject : target,
                startAlpha = inOrOut ? 0 : 1,
                endAlpha = inOrOut ? 1 : 0,
                fadeTime = 0.3f,
                fadeExceptions = fadeExceptions,
                activateRoot = inOrOut
            });
        }
        else if(fadeType == 1)
        {
            UIFader.instance.Fade(new FadeSettings()
            {
                fadeGroupRoot = target == null ? gameObject : target,
                startAlpha = inOrOut ? 0 : 1,
                endAlpha = inOrOut ? 1 : 0,
                fadeTime = 0.1f,
                fadeExceptions = fadeExceptions,
                activateRoot = inOrOut
            });
        }
    }
}

using UnityEngine;
using Xunit;
using PurchaseState = OutfitItemPurchaseState;

// The menu scene's outfit shop: type 0 "Hats" (No hat 0$, Cap 100$, Helmet 300$), type 1 "Armor" (No armor, Vest, Kevlar).
public class OutfitRulesTests : TestBase
{
    static OutfitCanvasManager Open()
    {
        Play.Load("menu");
        Play.Click("open_outfit");
        EngineHost.Frames(30);
        return CanvasManager.instance.outfitCanvasManager;
    }

    [Fact]
    public void ItemIdsPackTypeAndSlotAndSavedStatesLoad()
    {
        PlayerPrefs.SetInt("outfit_items_100", 0);
        PlayerPrefs.SetInt("outfit_items_101", 2);
        PlayerPrefs.SetInt("type_item_1", 101);
        OutfitCanvasManager shop = Open();

        Assert.Same(shop.items[1].itemsData[2], shop.GetItem(102));
        Assert.Same(shop.items[1].itemsData[1], shop.GetItemByOrder(4));
        Assert.Equal(102, shop.GetButton(102).itemID);
        Assert.Equal(PurchaseState.equiped, shop.GetItem(0).state);
        Assert.Equal(PurchaseState.locked, shop.GetItem(1).state);
        // Slot 0 is always owned, even when saved as locked.
        Assert.Equal(PurchaseState.unlocked, shop.GetItem(100).state);
        Assert.Equal(PurchaseState.equiped, shop.GetItem(101).state);
        Assert.Equal(new[] { shop.GetItem(101).outfitPrefab }, shop.PlayerCurrentEquipedItems());
    }
}

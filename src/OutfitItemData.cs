/*
 * One outfit shop entry: its id, name, price, purchase state, the prefab to spawn and its property
 * list. OutfitItemPurchaseState gives each state a fixed integer value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OutfitItemData
{
    public int outfitItemID;
    public string outfitItemName;
    public int price;
    public OutfitItemPurchaseState state;
    public Transform outfitPrefab;
    // [0] bullet protection, [1] collision protection, [2] weight, [3] agility.
    public List<OutfitSerializableFloatProperty> properties;
}

public enum OutfitItemPurchaseState
{
    locked = 0,
    unlocked = 1,
    equiped = 2
}

/*
 * Keeps the player's animation model dressed in the outfit the shop currently has equipped. Each
 * rebuild unequips and forgets the previous items, then instantiates a fresh copy of every prefab
 * the outfit canvas returns and equips it on the animation controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentPlayerHolder : MonoBehaviour
{
    public StickmanAnimationController animationController;

    List<OutfitItem> equipedItems = new List<OutfitItem>();

    public void EquipAnimationController()
    {
        foreach (var item in equipedItems)
        {
            // The check skips entries whose objects were already destroyed.
            if (item) item.Unequip();
        }
        equipedItems.Clear();
        foreach (var prefab in CanvasManager.instance.outfitCanvasManager.PlayerCurrentEquipedItems())
        {
            // Each prefab is expected to carry an OutfitItem; the UI rectTransform is null because
            // the target is the animation model.
            var item = Instantiate(prefab).GetComponent<OutfitItem>();
            item.Equip(EquipTargetType.animation_model, animationController, null);
            equipedItems.Add(item);
        }
    }

    public void LevelReset()
    {
        EquipAnimationController();
    }
}

/*
 * Base for items put on a skeleton model or a UI image; both hooks do nothing unless overridden.
 */
using UnityEngine;

public class EquipmentItem : MonoBehaviour
{
    public virtual void Equip(EquipTargetType target, IStickmanSkeletonHolder skeleton, RectTransform rectTransform)
    {
    }

    public virtual void Unequip()
    {
    }
}

public enum EquipTargetType
{
    animation_model,
    physics_model,
    ui_image
}

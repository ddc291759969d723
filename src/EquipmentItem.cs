using UnityEngine;

public class EquipmentItem : MonoBehaviour
{
    protected bool isEquiped;
    protected EquipTargetType equipTarget;
    protected IStickmanSkeletonHolder equipSkeleton;

    public virtual void Equip(EquipTargetType target, IStickmanSkeletonHolder skeleton, RectTransform rectTransform)
    {
        isEquiped = true;
        equipTarget = target;
        equipSkeleton = skeleton;
    }

    public virtual void Unequip()
    {
        isEquiped = false;
        equipSkeleton = null;
    }
}

public enum EquipTargetType
{
    animation_model,
    physics_model,
    ui_image
}

/// <summary>
/// Supplies the skeleton limbs that equipment items are put on.
/// </summary>
public interface IStickmanSkeletonHolder
{
    StickmanSkeletonLimb[] GetSkeletonLimbs();
}

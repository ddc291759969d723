/// <summary>
/// Marks a limb of the animated skeleton, as opposed to a physics limb.
/// </summary>
public class StickmanAnimationLimb : StickmanSkeletonLimb
{
}

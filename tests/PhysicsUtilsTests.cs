/*
 * Checks PhysicsUtils' angle maths on fixed inputs: signed angles between z rotations and of a 2D
 * direction, and the hinge target set by MatchJointWithTransform, which must land within a half
 * turn.
 */
using UnityEngine;
using Xunit;

public class PhysicsUtilsTests : TestBase
{
    [Fact]
    public void SignedAnglesAreCounterclockwiseAndWrapAtHalfTurn()
    {
        Assert.Equal(30f, PhysicsUtils.GetSignedAngle(Quaternion.Euler(0, 0, 10), Quaternion.Euler(0, 0, 40)), 3);
        // From 170 to -170 is 20 through the half turn, not -340.
        Assert.Equal(20f, PhysicsUtils.GetSignedAngle(Quaternion.Euler(0, 0, 170), Quaternion.Euler(0, 0, -170)), 3);
        // A direction to the right gives 90 and one to the left gives -90.
        Assert.Equal(90f, PhysicsUtils.GetSignedAngle(new Vector2(1, 0)), 3);
        Assert.Equal(-90f, PhysicsUtils.GetSignedAngle(new Vector2(-1, 0)), 3);
    }

    [Fact]
    public void JointTargetAngleIsWrappedIntoHalfTurn()
    {
        HingeJoint joint = new GameObject("limb").AddComponent<HingeJoint>();
        Transform target = new GameObject("target").transform;
        JointAngleCalculationInfo info = new JointAngleCalculationInfo
        {
            joint = joint, targetTransform = target,
            startTargetLocalRotation = Quaternion.identity, startJointRotation = Quaternion.identity
        };
        // With both start rotations at identity, the target comes from the target's own 270
        // degrees, which wraps to -90.
        target.localRotation = Quaternion.Euler(0, 0, 270);
        PhysicsUtils.MatchJointWithTransform(info, "rarm1");
        Assert.Equal(-90f, joint.spring.targetPosition, 3);

        // 0 - 90 - 120 = -210, which is 150 whatever the limb.
        target.localRotation = Quaternion.identity;
        info.worldAngleToZeroAngle = -90f;
        info.startJointRotation = Quaternion.Euler(0, 0, -120);
        foreach (string limb in new[] { "rarm2", "rarm1" })
        {
            PhysicsUtils.MatchJointWithTransform(info, limb);
            Assert.Equal(150f, joint.spring.targetPosition, 3);
        }
    }
}

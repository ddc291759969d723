using UnityEngine;
using Xunit;

public class HingeJointUtilsTests : TestBase
{
    static object[] Of(HingeJoint j)
    {
        return new object[]
        {
            j.anchor, j.axis, j.autoConfigureConnectedAnchor, j.connectedAnchor, j.connectedBody, j.breakForce, j.breakTorque,
            j.connectedMassScale, j.massScale, j.enableCollision, j.enablePreprocessing, j.limits, j.motor, j.spring,
            j.useLimits, j.useMotor, j.useSpring
        };
    }

    [Fact]
    public void SettingsRebuildTheSameJointOnAnotherBody()
    {
        HingeJoint source = new GameObject("arm").AddComponent<HingeJoint>();
        source.anchor = new Vector3(0, 0.5f, 0);
        source.axis = new Vector3(0, 0, 1);
        source.autoConfigureConnectedAnchor = false;
        source.connectedAnchor = new Vector3(0.1f, -0.2f, 0);
        source.connectedBody = new GameObject("spine").AddComponent<Rigidbody>();
        source.breakForce = 500f;
        source.breakTorque = 600f;
        source.connectedMassScale = 2f;
        source.massScale = 3f;
        source.enableCollision = true;
        source.enablePreprocessing = false;
        source.limits = new JointLimits { min = -30f, max = 60f };
        source.motor = new JointMotor { force = 10f, targetVelocity = 20f };
        source.spring = new JointSpring { spring = 100f, damper = 5f, targetPosition = 45f };
        source.useLimits = true;
        source.useSpring = true;
        object[] expected = Of(source);

        HingeJointSettingsHolder settings = HingeJointUtils.GetSettings(source);
        HingeJointSettingsHolder written = new HingeJointSettingsHolder();
        HingeJointUtils.WriteSettingsToAsset(written, source);
        // The holders are snapshots.
        source.spring = new JointSpring();

        Rigidbody target = new GameObject("clone").AddComponent<Rigidbody>();
        HingeJoint copy = HingeJointUtils.GetJoint(target, settings);
        Assert.Same(copy, target.GetComponent<HingeJoint>());
        Assert.Equal(expected, Of(copy));
        Assert.Equal(expected, Of(HingeJointUtils.GetJoint(new GameObject("clone2").AddComponent<Rigidbody>(), written)));
    }
}

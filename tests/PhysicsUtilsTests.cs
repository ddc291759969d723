using UnityEngine;
using Xunit;

public class PhysicsUtilsTests : TestBase
{
    class HitRecorder : MonoBehaviour
    {
        public Collision hit;

        void OnCollisionEnter(Collision collision)
        {
            hit = collision;
        }
    }

    [Fact]
    public void SignedAnglesAreCounterclockwiseAndWrapAtHalfTurn()
    {
        Assert.Equal(30f, PhysicsUtils.GetSignedAngle(Quaternion.Euler(0, 0, 10), Quaternion.Euler(0, 0, 40)), 3);
        Assert.Equal(20f, PhysicsUtils.GetSignedAngle(Quaternion.Euler(0, 0, 170), Quaternion.Euler(0, 0, -170)), 3);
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

    [Fact]
    public void CollisionDamageIsSpeedTimesImpulse()
    {
        GameObject ground = new GameObject("ground");
        ground.AddComponent<BoxCollider>();
        HitRecorder recorder = ground.AddComponent<HitRecorder>();
        GameObject body = new GameObject("body") { layer = 8 };
        body.transform.position = new Vector3(0, 0.8f, 0);
        body.transform.localScale = Vector3.one * 0.5f;
        body.AddComponent<BoxCollider>();
        Rigidbody rb = body.AddComponent<Rigidbody>();
        rb.mass = 2f;
        rb.velocity = new Vector3(0, -6f, 0);

        EngineHost.Frames(1);
        float speed = 6f + 9.81f / 60f;
        Assert.Equal(5f * speed * (2f * speed), PhysicsUtils.GetDamageByCollision(recorder.hit), 1);
        Assert.True(PhysicsUtils.LayerIsInLayerMask(recorder.hit.gameObject.layer, (1 << 8) | (1 << 3)));
        Assert.False(PhysicsUtils.LayerIsInLayerMask(recorder.hit.gameObject.layer, 1 << 4));
    }
}

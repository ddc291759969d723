/*
 * Hands each hit on this limb to its controller's matching event, with itself as the limb, and
 * turns every collision entry into collision damage; controller must first be set by
 * StickmanPhysicsController.Initialize.
 */
using UnityEngine;

public class StickmanPhysicsLimb : StickmanSkeletonLimb, IDamageable
{
    public HingeJoint hj;
    public StickmanPhysicsController controller;

    public void GetBulletDamage(BulletDamageArgs args)
    {
        if (controller.OnLimbBulletDamage != null) controller.OnLimbBulletDamage(args, this);
    }

    public void GetCollisionDamage(CollisionDamageArgs args)
    {
        if (controller.OnLimbCollisionDamage != null) controller.OnLimbCollisionDamage(args, this);
    }

    public void GetOtherDamage(OtherDamageArgs args)
    {
        if (controller.OnLimbOtherDamage != null) controller.OnLimbOtherDamage(args, this);
    }

    void OnCollisionEnter(Collision collision)
    {
        GetCollisionDamage(new CollisionDamageArgs() { collision = collision });
    }
}

using UnityEngine;

public class StickmanPhysicsLimb : StickmanSkeletonLimb, IDamageable
{
    public HingeJoint hj;
    public StickmanPhysicsController controller;

    public void GetBulletDamage(BulletDamageArgs args)
    {
        controller.OnLimbBulletDamage?.Invoke(args, this);
    }

    public void GetCollisionDamage(CollisionDamageArgs args)
    {
        controller.OnLimbCollisionDamage?.Invoke(args, this);
    }

    public void GetOtherDamage(OtherDamageArgs args)
    {
        controller.OnLimbOtherDamage?.Invoke(args, this);
    }

    void OnCollisionEnter(Collision collision)
    {
        GetCollisionDamage(new CollisionDamageArgs() { collision = collision });
    }
}

/*
 * Defines the three ways an object takes damage, each with its own argument class. EnemyWeapon and
 * PlayerWeapon deliver hits through GetBulletDamage with only damage set. OtherDamageArgs carries
 * any further kind as a boxed value.
 */
using System;
using UnityEngine;

public interface IDamageable
{
    void GetBulletDamage(BulletDamageArgs args);
    void GetCollisionDamage(CollisionDamageArgs args);
    void GetOtherDamage(OtherDamageArgs args);
}

public class BulletDamageArgs
{
    public float damage;
}

public class CollisionDamageArgs
{
    public Collision collision;
}

// Damage of any other kind: `type` names the payload class boxed in argValue.
public class OtherDamageArgs
{
    public Type type;
    public object argValue;
}

public class ExplosionDamageArgs
{
    public float mainDamage;
    public float distance;
    public float damage;
}

public class CircularSawCollisionArgs
{
    public float damage;
    public Collision collision;
}

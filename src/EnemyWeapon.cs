using System;
using UnityEngine;

[Serializable]
public class EnemyWeaponCustomSettings
{
    public float fireInterval;
    public float bulletDamage;
}

/// <summary>
/// An enemy's gun: held at the aiming anchors, it fires at the target its StickmanWeaponIK picked
/// once the player has jumped, until its enemy dies.
/// </summary>
public class EnemyWeapon : MonoBehaviour
{
    public StickmanWeaponIK weaponIK;
    public StickmanEnemy enemy;
    public float weaponIKFollowRotation;
    public float maxShootRadius = 20f;
    public float fireInterval = 1f;
    public float bulletDamage = 10f;
    public Transform muzzle;

    float lastShotTime;

    public void EmployWeaponSpawnSettings(Transform anchorsHolder, StickmanPhysicsController physicsController)
    {
        // Parented to the anchors holder, which StickmanWeaponIK turns toward the target, so the
        // gun and the hands on its anchors aim together.
        transform.SetParent(anchorsHolder);
        transform.localPosition = new Vector3(0f, 0f, 0f);
        transform.localRotation = Quaternion.identity;
        foreach (var weaponCollider in GetComponentsInChildren<Collider>())
        {
            foreach (var limb in physicsController.physicsLimbs)
            {
                Physics.IgnoreCollision(weaponCollider, limb.GetLimbTransform().GetComponent<Collider>(), true);
            }
        }
    }

    public void EmployCustomWeaponSettings(EnemyWeaponCustomSettings settings)
    {
        fireInterval = settings.fireInterval;
        bulletDamage = settings.bulletDamage;
    }

    void Update()
    {
        if (enemy == null || enemy.isDead || !enemy.playerJumped || weaponIK.currentIKTarget.target == null)
        {
            return;
        }
        if (GameControllerBase.instance.GetGameState() != GameState.gameplay || Time.time < lastShotTime + fireInterval)
        {
            return;
        }
        lastShotTime = Time.time;

        if (Physics.Raycast(muzzle.position, weaponIK.GetTargetDirection(), out RaycastHit hit, maxShootRadius, weaponIK.shotBlockMask))
        {
            var damageable = hit.collider.GetComponent<IDamageable>();
            if (damageable != null)
            {
                damageable.GetBulletDamage(new BulletDamageArgs { damage = bulletDamage });
            }
        }
        SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce("gun-shot", new SoundPlaySettings
        {
            volume = UnityEngine.Random.Range(.1f, .2f),
            pitch = UnityEngine.Random.Range(.8f, 1.2f)
        });
    }
}

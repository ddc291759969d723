using UnityEngine;

// Names must match a WeaponUnit.weaponName and an IKAnchorsPose.poseName.
public enum StickmanEnemyWeaponType
{
    pistol,
    rifle
}

/// <summary>
/// An armed stickman on its own physics rig. Hits on its limbs lower its health (by the player's
/// damage rules); at zero it goes ragdoll and reports its death once.
/// </summary>
public class StickmanEnemy : MonoBehaviour
{
    public StickmanPhysicsAnimation physicsAnimation;
    public StickmanEnemyWeaponType weaponType;
    public EnemyWeaponCustomSettings customWeaponSettings;
    public float health = 1f;
    public bool playerJumped;
    public bool isDead;
    public EnemyWeapon weapon;

    void Awake()
    {
        physicsAnimation.Initialize();
        // The physics rig is what the enemy shows: it follows the animated pose until death.
        physicsAnimation.CloneToAnimationLimbs();
        var physicsController = physicsAnimation.physicsController;
        physicsController.OnLimbCollisionDamage += OnLimbCollisionDamage;
        physicsController.OnLimbBulletDamage += OnLimbBulletDamage;
        physicsController.OnLimbOtherDamage += OnLimbOtherDamage;
        GameEvents.RegisterEvent(GameEvent.on_start_gameplay, OnStartGameplay);
    }

    void Start()
    {
        // In Start, so the game controller has its player when the weapon looks it up.
        weapon = physicsAnimation.stickmanWeaponIK.InitializeWeapon(weaponType, customWeaponSettings);
        weapon.enemy = this;
    }

    void OnDestroy()
    {
        var physicsController = physicsAnimation.physicsController;
        physicsController.OnLimbCollisionDamage -= OnLimbCollisionDamage;
        physicsController.OnLimbBulletDamage -= OnLimbBulletDamage;
        physicsController.OnLimbOtherDamage -= OnLimbOtherDamage;
    }

    void OnStartGameplay()
    {
        playerJumped = true;
    }

    void OnLimbCollisionDamage(CollisionDamageArgs args, StickmanPhysicsLimb limb)
    {
        float damage = PhysicsUtils.GetDamageByCollision(args.collision) * StickmanPlayer.damageNormalizer * StickmanPlayer.collisionDamageModifier;
        if (damage > physicsAnimation.physicsController.collisionDamageParameters.minCollisionDamageThreshold * StickmanPlayer.damageNormalizer)
        {
            TakeDamage(damage);
            var contact = args.collision.contacts[0];
            SinglentonMonoBehaviour<EffectsManager>.instance.SummonParticle<DustParticle>(contact.point, Quaternion.FromToRotation(Vector3.right, contact.normal));
        }
    }

    void OnLimbBulletDamage(BulletDamageArgs args, StickmanPhysicsLimb limb)
    {
        TakeDamage(args.damage * StickmanPlayer.damageNormalizer * StickmanPlayer.bulletDamageModifier);
    }

    void OnLimbOtherDamage(OtherDamageArgs args, StickmanPhysicsLimb limb)
    {
        if (args.type == typeof(ExplosionDamageArgs))
        {
            TakeDamage(((ExplosionDamageArgs)args.argValue).damage);
        }
    }

    void TakeDamage(float damage)
    {
        if (isDead || GameControllerBase.instance.GetGameState() != GameState.gameplay)
        {
            return;
        }
        health -= damage;
        if (health <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        isDead = true;
        physicsAnimation.usePhysicsAnimation = false;
        physicsAnimation.useAutoGrab = false;
        physicsAnimation.useWeaponIK = false;
        physicsAnimation.physicsController.UseComponentFunc<Rigidbody>(body => body.isKinematic = false);
        GameControllerBase.instance.OnEnemyDeath(this);
    }
}

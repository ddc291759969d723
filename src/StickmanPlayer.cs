/*
 * Controls the player's stickman as a scene-wide singleton. It turns A/D keys and InputManager run
 * and jump events into calls on the physics animation component, and turns limb damage events into
 * health loss, sounds and particles. Awake subscribes to events and initializes the rigs, and
 * Start sets health, equipment and the camera. A run start records its run force, and a later run
 * jump multiplies that into the jump force. A jump from position plays a blend and applies its
 * force in JumpCallback.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

public class StickmanPlayer : MonoBehaviour
{
  #region CommonActions
  public static StickmanPlayer instance;
  public StickmanPlayerState playerState;
  public StickmanMotionStartType motionStartType;
  public StickmanPhysicsAnimation physicsAnimationController;
  public EquipmentPlayerHolder equipmentHolder;
  public PlayerWeaponSystem playerWeaponSystem;
  public CameraFollow playerCamera;

  public float abilityRotationForcePercent;
  public float abilityJumpForcePercent;
  #endregion

  #region RunParameters
  [Header("RunParameters")]
  public Vector2 minMaxRunAnimationSpeed;
  float runInputSpeed;
  #endregion

  #region PhysicsParameters
  [Header("PhysicsParameters")]
  public float airTorqueForce=500f;
  public float groundTorqueForce=50f;
  #endregion

  #region JumpParameters
  [Header("JumpParameters")]
  public float jumpForce = 400f;
  public float defaultJumpFromPositionForce = 300f;
  #endregion

  #region Health/Damage
  [Header("Health/Damage")]
  [HideInInspector]
  public float abilityHealthPercent;
  public float maxHealth;
  float _health;
  /// <summary>
  /// Every assignment goes through this setter, including the -= in the damage handlers. OnDeath
  /// fires once per alive period, on the first value at or below zero. The bar gets health /
  /// maxHealth, so 30 of 120 shows 0.25.
  /// </summary>
  public float health
  {
    get
    {
      return _health;
    }
    protected set
    {
      _health = value;
      if (playerState == StickmanPlayerState.alive && _health <= 0)
      {
        playerState = StickmanPlayerState.dead;
        OnDeath();
      }
      if (CanvasManager.instance != null)
      {
        CanvasManager.instance.inGameCanvasController.SetHealthBarValue(_health / maxHealth);
      }
    }
  }

  [Header("Total got damage")]
  public const float damageNormalizer = 0.001f;
  public const float collisionDamageModifier = 2f;
  public const float bulletDamageModifier = 25f;
  #endregion

  #region OutfitProperties
  [Header("OutfitProperties")]
  public float collisionDamageOutfitProtectionPercent;
  public float bulletDamageOutfitProtectionPercent;
  public float maxCollisionDamageReducted = 0.2f;
  public float maxBulletDamageReducted = 0.2f;
  public float abilityProtectionPercent;
  public float agilityPercent;
  #endregion

  [Header("Controll")]
  public JumpDirectionArrow jumpDirectionArrow;
  public RunZoneTrigger runZoneTrigger;
  public RunJumpDirectionArrow runJumpDirectionArrow;

  #region Effects
  [Header("Effects")]
  float lastScreamTime;
  float lastImpactSoundTime;
  #endregion

  #region PlayerWeapon
  [Header("PlayerWeapon")]
  public float playerWeaponUseDelay=10f;
  public float playerWeaponSlowmotionTime = 6f;
  #endregion

  #region Death parameters
  [Header("Death parameters")]
  float chanceToSplitLimbs = 1f;
  float splitLimbsPercent = 0.7f;
  #endregion

  float screamDelay = 0.5f;
  float impactSoundDelay = 0.5f;

  private void Awake()
  {
    // Events and rigs are set up here; work reading CanvasManager waits for Start, which Unity
    // runs after the Awake calls of loaded scene objects.
    instance = this;
    GameEvents.RegisterEvent(GameEvent.on_start_motion, OnStartMotion);
    
    physicsAnimationController.physicsController.ShowAllGraphics(false);
    physicsAnimationController.Initialize();
    HandleInput();
    HandleEvents();
  }

  private void Start()
  {
    Initialize();
  }

  void Initialize()
  {
	  CanvasManager.instance.outfitCanvasManager.Initialize();
	  // This assignment goes through the setter, so the health bar is refreshed too.
	  health = maxHealth;
    HandleOutfitProperties();
    equipmentHolder.EquipAnimationController();

    playerCamera.SetCameraTarget(StickmanSkeletonUtils.GetSkeletonLimb(physicsAnimationController.animationController.GetSkeletonLimbs(), "spine0").GetLimbTransform());

    // These lookups replace whatever the inspector assigned to the two arrow fields.
    runJumpDirectionArrow=FindObjectOfType<RunJumpDirectionArrow>();
    jumpDirectionArrow = FindObjectOfType<JumpDirectionArrow>();
  }

  public void OnStartMotion()
  {
    ApplyAbilities();

    physicsAnimationController.useAutoGrab = true;
  }

  public void ApplyAbilities()
  {
    var usedValues= CanvasManager.instance.abilitiesCanvas.GetUsedValues();
    abilityHealthPercent = usedValues["health"];
    abilityJumpForcePercent = usedValues["jump_force"];
    abilityProtectionPercent = usedValues["protection"];
    abilityRotationForcePercent = usedValues["rotation_speed"];
    // Only on the first life, starting health becomes maxHealth times the ability percent. For
    // example, 100 × 1.2 = 120, which exceeds maxHealth and pushes the bar ratio above 1.
    if (GameControllerBase.instance.IsFirstLife()) health = maxHealth*abilityHealthPercent;
  }

  void HandleOutfitProperties()
  {
  }

  void Update()
  {
    // A is checked first, so holding both keys applies direction -1.
    if (Input.GetKey(KeyCode.A))
    {
      ApplyPhysicsTorque(-1);
    }
    else if (Input.GetKey(KeyCode.D))
    {
      ApplyPhysicsTorque(1);
    }
  }

  void LateUpdate()
  {
    if(playerWeaponSystem.isActivatedWeapon)  playerWeaponSystem.UpdateWeapon();
  }

  void HandleEvents()
  {
    physicsAnimationController.physicsController.OnLimbCollisionDamage += OnLimbCollisionDamage;
    physicsAnimationController.physicsController.OnLimbBulletDamage += OnLimbBulletDamage;
    physicsAnimationController.physicsController.OnLimbOtherDamage += OnLimbOtherDamage;
  }

  public void OnDeath()
  {
	  var limbsCount = physicsAnimationController.physicsController.physicsLimbs.Length;

    float randValue = Random.Range(0f, 1f);
    // Float Random.Range includes both ends, so with chanceToSplitLimbs at 1 the test becomes
    // randValue >= 0 and always passes.
    if(randValue>= 1f- chanceToSplitLimbs)
    {
      // Example: 10 limbs at 0.7 gives 7, so 3 indices are removed and the joints of the remaining
      // 7 are destroyed.
      int countLimbsToDetach = Mathf.RoundToInt(Mathf.Clamp(limbsCount * splitLimbsPercent,0,limbsCount));
      var limbsIndexesList = new List<int>();
      for (int i = 0; i < limbsCount; i++) limbsIndexesList.Add(i);
      // At step i the list holds limbsCount - i entries, and integer Random.Range excludes its
      // upper bound, so every removal index is valid.
      for (int i = 0; i < limbsCount - countLimbsToDetach; i++) limbsIndexesList.RemoveAt(Random.Range(0, limbsCount - i));
      for (int i = 0; i < limbsIndexesList.Count; i++)
        Destroy(physicsAnimationController.physicsController.physicsLimbs[limbsIndexesList[i]].hj);
    }

    GameControllerBase.instance.OnPlayerDeath();
  }

  private void OnDestroy()
  {
    physicsAnimationController.physicsController.OnLimbCollisionDamage -= OnLimbCollisionDamage;
    physicsAnimationController.physicsController.OnLimbBulletDamage -= OnLimbBulletDamage;
    physicsAnimationController.physicsController.OnLimbOtherDamage -= OnLimbOtherDamage;

    InputManager.instance.OnJumpInputEvent -= OnJumpInput;
    InputManager.instance.OnRunStartInputEvent -= OnRunStartInput;
    InputManager.instance.OnRunJumpInputEvent -= OnRunJumpInput;
  }
  
  public void ResetPlayer()
  {
    // Setting alive before refilling health re-arms the setter's death check. The rest hands
    // visuals back to the animation rig, turns off physics colliders and auto grab, and aims the
    // camera at the animation spine again.
    playerState = StickmanPlayerState.alive;
    health = maxHealth;
    equipmentHolder.LevelReset();
    physicsAnimationController.physicsController.ShowAllGraphics(false);
    physicsAnimationController.animationController.ShowAllGraphics(true);
    physicsAnimationController.LevelReset();
    physicsAnimationController.useAutoGrab = false;
    physicsAnimationController.physicsController.UseComponentFunc<Collider>(c => c.enabled = false);
    playerCamera.SetCameraTarget(StickmanSkeletonUtils.GetSkeletonLimb(physicsAnimationController.animationController.GetSkeletonLimbs(), "spine0").GetLimbTransform());
    playerWeaponSystem.ResetTransformGroup();
	CanvasManager.instance.outfitCanvasManager.Initialize();
	equipmentHolder.EquipAnimationController();
  }

  public void OnLimbCollisionDamage(CollisionDamageArgs args, StickmanPhysicsLimb limb)
  {
    if (GameControllerBase.instance.GetGameState() != GameState.gameplay) return;
    // Example: raw damage 1000, abilityProtectionPercent 1 and no outfit protection give 1000 ×
    // 0.001 × 1 × 2 × 1 = 2. Full outfit protection with maxCollisionDamageReducted 0.2 gives 0.4.
    // A protection percent of 2 halves the damage, and 0 makes the float division infinite.
    float damage = PhysicsUtils.GetDamageByCollision(args.collision)*damageNormalizer*(1f/abilityProtectionPercent)*collisionDamageModifier*Mathf.Lerp(1f, maxCollisionDamageReducted, collisionDamageOutfitProtectionPercent);
    // Three tiers use the scaled threshold: above 0.3× only an impact sound plays, above 1× health
    // drops with a scream and impact, and above 2× a bone crack may play. Scream and impact each
    // keep their own cooldown timestamp.
    if (damage > 0.3f*physicsAnimationController.physicsController.collisionDamageParameters.minCollisionDamageThreshold*damageNormalizer && Time.time>lastImpactSoundTime+impactSoundDelay)
    {
      SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce(SinglentonMonoBehaviour<EffectsManager>.instance.GetPlayerRandomImpactSoundName(), new SoundPlaySettings()
      {
        volume = Random.Range(0.1f, 0.3f),
        pitch = Random.Range(0.8f, 1f)
      });
      lastImpactSoundTime = Time.time;
    }

    if (damage >  physicsAnimationController.physicsController.collisionDamageParameters.minCollisionDamageThreshold * damageNormalizer)
    {
      health-=damage;
      if (Time.time > lastScreamTime + screamDelay)
      {
        SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce(SinglentonMonoBehaviour<EffectsManager>.instance.GetPlayerRandomScreamSoundName(), new SoundPlaySettings()
        {
          volume = Random.Range(0.1f, 0.3f),
          pitch = Random.Range(0.6f, 0.9f)
        });
        lastScreamTime = Time.time;
      }
      if (Time.time > lastImpactSoundTime + impactSoundDelay)
      {
        SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce(SinglentonMonoBehaviour<EffectsManager>.instance.GetPlayerRandomImpactSoundName(), new SoundPlaySettings()
        {
          volume = Random.Range(0.1f, 0.3f),
          pitch = Random.Range(0.8f, 1f)
        });
        lastImpactSoundTime = Time.time;
      }
    }
    // Random.Range(0, 10) returns 0 to 9, so > 7 passes only for 8 and 9, a 2-in-10 chance.
    if(damage>2f*physicsAnimationController.physicsController.collisionDamageParameters.minCollisionDamageThreshold * damageNormalizer && Random.Range(0, 10) > 7)
    {
        SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce("bone-crack", new SoundPlaySettings()
        {
          volume = 0.15f,
          pitch = Random.Range(0.6f, 1f)
        });
    }
    // Dust spawns at the first contact point for every collision that passes the gameplay check,
    // rotated so the particle's right axis points along the contact normal.
    SinglentonMonoBehaviour<EffectsManager>.instance.SummonParticle<DustParticle>(args.collision.contacts[0].point, Quaternion.FromToRotation(Vector3.right, args.collision.contacts[0].normal));
  }

  public void OnLimbBulletDamage(BulletDamageArgs args, StickmanPhysicsLimb limb)
  {
    if (GameControllerBase.instance.GetGameState() != GameState.gameplay) return;
    // Unlike collisions, bullets have no threshold and every hit subtracts. With protection 1 and
    // no outfit protection, damage 40 gives 40 × 0.001 × 25 × 1 = 1.
    float damage = args.damage * damageNormalizer * (1f / abilityProtectionPercent) * bulletDamageModifier* Mathf.Lerp(1f, maxBulletDamageReducted, bulletDamageOutfitProtectionPercent);
    health -=damage;
    if (Time.time > lastScreamTime + screamDelay)
    {
      SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce(SinglentonMonoBehaviour<EffectsManager>.instance.GetPlayerRandomScreamSoundName(), new SoundPlaySettings()
      {
        volume = Random.Range(0.1f, 0.3f),
        pitch = Random.Range(0.6f, 0.9f)
      });
      lastScreamTime = Time.time;
    }
  }

  public void OnLimbOtherDamage(OtherDamageArgs args, StickmanPhysicsLimb limb)
  {
    if (GameControllerBase.instance.GetGameState() != GameState.gameplay) return;
    // Saw and explosion damage skip damageNormalizer and the outfit factor; only
    // abilityProtectionPercent scales them. The scream below plays for any other-damage type,
    // including types that change no health.
    if (args.type == typeof(CircularSawCollisionArgs))
    {
      CircularSawCollisionArgs collisionArgs = (CircularSawCollisionArgs)args.argValue;
      health-=(collisionArgs.damage*(1f/abilityProtectionPercent));
	  
      SinglentonMonoBehaviour<EffectsManager>.instance.SummonParticle<DustParticle>(collisionArgs.collision.contacts[0].point, Quaternion.FromToRotation(Vector3.right, collisionArgs.collision.contacts[0].normal));
    }
    if(args.type==typeof(ExplosionDamageArgs))
	{
		ExplosionDamageArgs eArgs= (ExplosionDamageArgs)args.argValue;
		health -= eArgs.damage* (1f / abilityProtectionPercent);
	}
    if (Time.time > lastScreamTime + screamDelay)
    {
      SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce(SinglentonMonoBehaviour<EffectsManager>.instance.GetPlayerRandomScreamSoundName(), new SoundPlaySettings()
      {
        volume = Random.Range(0.1f, 0.3f),
        pitch = Random.Range(0.6f, 0.9f)
      });
      lastScreamTime = Time.time;
    }
    
  }

  public void ApplyPhysicsTorque(int direction)
  {
    // Grabbing reverses the torque sign. Example: D (direction 1), not grabbing, rotation percent
    // 1 gives air -500 and ground -50; while grabbing it gives +500 and +50.
    int isGrabbingMultiplier = physicsAnimationController.physicsController.isGrabbing ? -1 : 1;
    physicsAnimationController.physicsController.ApplyTorque(airTorqueForce * -direction * isGrabbingMultiplier * abilityRotationForcePercent, groundTorqueForce * -direction* isGrabbingMultiplier * abilityRotationForcePercent);
  }

  public void ActivateStunt(string stuntName)
  {
    physicsAnimationController.ActivateStunt(stuntName);
  }

  public void RunJumpInput(RunStartEventParams runStartEventParams)
  {
    InputManager.instance.TriggerRunStartInputEvent(runStartEventParams);
  }

  public void GetJumpInput()
  {
    // The direction runs from the animation rig's spine0 to the cursor in world space, and a click
    // on that exact point normalizes to zero. OnJumpInput reads only jumpDirection and computes
    // its own force.
    Vector2 clickPos = (Vector2)playerCamera.cam.ScreenToWorldPoint(Input.mousePosition);
    Vector2 playerBodyPos = (Vector2)StickmanSkeletonUtils.GetSkeletonLimb(physicsAnimationController.animationController.GetSkeletonLimbs(), "spine0").GetLimbTransform().position;
    Vector2 jumpDirection = (clickPos - playerBodyPos).normalized;
    InputManager.instance.TriggerJumpInputEvent(new JumpEventParams()
    {
      jumpDirection = jumpDirection,
      jumpForce=defaultJumpFromPositionForce
    });
  }

  void HandleInput()
  {
    InputManager.instance.OnJumpInputEvent += OnJumpInput;
    InputManager.instance.OnRunStartInputEvent += OnRunStartInput;
    InputManager.instance.OnRunJumpInputEvent += OnRunJumpInput;
  }

  void OnRunJumpInput(JumpEventParams runJumpInput)
  {
    // The camera now follows the physics rig's spine0, since that rig carries the body through the
    // jump.
    playerCamera.gameObject.GetComponent<CameraFollow>().SetCameraTarget(StickmanSkeletonUtils.GetSkeletonLimb(physicsAnimationController.physicsController.GetSkeletonLimbs(), "spine0").GetLimbTransform());
    // Only OnRunStartInput sets runInputSpeed, so a run jump with no prior run start gets zero
    // force. Example: 1 × 0.6 × 1 = 0.6, which RunJump scales to 300.
    runJumpInput.jumpForce *= (runInputSpeed*abilityJumpForcePercent);
    physicsAnimationController.RunJump(runJumpInput);
    physicsAnimationController.physicsController.Ungrab(true);
    physicsAnimationController.useAutoGrab = true;
    GameEvents.TriggerEvent(GameEvent.on_start_gameplay);
  }

  void OnRunStartInput(RunStartEventParams runStartInputParams)
  {
    runInputSpeed = runStartInputParams.runForce;
    // Mathf.Lerp clamps runForce to 0–1. With min 0.8, max 1.5 and runForce 0.5, the run animation
    // speed is 1.15.
    physicsAnimationController.animationController.SetRunSpeed(Mathf.Lerp(minMaxRunAnimationSpeed.x, minMaxRunAnimationSpeed.y, runStartInputParams.runForce));
    GameEvents.TriggerEvent(GameEvent.on_start_motion);
    playerCamera.OnStartRunning();
    physicsAnimationController.StartRun(runStartInputParams);
  }

  public void JumpCallback()
  {
    // Applies the jump stored by JumpFromPosition; OnJumpInput already multiplied its force by
    // abilityJumpForcePercent.
    playerCamera.gameObject.GetComponent<CameraFollow>().SetCameraTarget(StickmanSkeletonUtils.GetSkeletonLimb(physicsAnimationController.physicsController.GetSkeletonLimbs(), "spine0").GetLimbTransform());
    physicsAnimationController.JumpCallback();
    physicsAnimationController.physicsController.Ungrab(true);
    physicsAnimationController.useAutoGrab = true;
    GameEvents.TriggerEvent(GameEvent.on_start_gameplay);
  }

  void OnJumpInput(JumpEventParams jumpInput)
  {
    GameEvents.TriggerEvent(GameEvent.on_start_motion);
    // Example: a force of 300 with ability percent 1.2 stores 360, which JumpCallback applies
    // later.
    physicsAnimationController.JumpFromPosition(jumpInput.jumpDirection,  defaultJumpFromPositionForce*abilityJumpForcePercent);
    playerCamera.OnStartRunning();
  }
}

/*
 * Runs a stickman that has an animated rig (animationController) and a physics rig
 * (physicsController). Initialize pairs their limbs into two maps and prepares both controllers.
 * After that, each Update steps the physics rig toward the animation while usePhysicsAnimation is
 * on, and LateUpdate runs weapon IK. Both jump paths follow the same order: activate and
 * re-initialize the physics rig, hide the animation graphics, apply force, cross-fade a stretch
 * animation, then re-enable the physics colliders.
 */
using System.Collections.Generic;
using UnityEngine;

public class StickmanPhysicsAnimation : MonoBehaviour
{
  public StickmanAnimationController animationController;
  public StickmanPhysicsController physicsController;
  public StickmanWeaponIK stickmanWeaponIK;

  /// <summary>
  /// Filled by Initialize, and searched by limb name in GetSkeletonLimbsPair and GetLimbsPair.
  /// </summary>
  public Dictionary<StickmanSkeletonLimb, StickmanSkeletonLimb> connectedLimbs;
  public Dictionary<StickmanAnimationLimb, StickmanPhysicsLimb> connectedSpecializedLimbs;

  /// <summary>
  /// JumpFromPosition stores these and JumpCallback reads them later, so the jump survives the
  /// blend animation played in between.
  /// </summary>
  [HideInInspector]
  public Vector2 savedJumpDirection;
  [HideInInspector]
  public float savedJumpForce;

  Vector3 animationControllerStartPosition;

  public bool usePhysicsAnimation=true;
  public bool useJointsInfoAnimation = true;
  public bool useDynamicJointsFrequency = true;
  public bool usePoseStabilization = true;
  public bool useAutoGrab = true;
  public bool useWeaponIK = true;

  private void Update()
  {
    if (usePhysicsAnimation)
    {
      StepAnimation();
    }
    // Grabbing needs both this flag and the physics controller's own flag; StickmanPlayer sets
    // this one on when motion starts and off on reset.
    if(useAutoGrab && physicsController.useAutoGrab)
    {
      physicsController.StepGrab();
    }
  }

  private void LateUpdate()
  {
    // LateUpdate runs after every Update and after Unity's animation pass, so the IK works on this
    // frame's pose.
    if(useWeaponIK && stickmanWeaponIK!=null)
    {
      stickmanWeaponIK.UpdateIK();
    }
  }

  public void Initialize()
  {
    // The limb maps are built before either controller's Initialize receives this component, and
    // the initialization pose is set before InitializePhysics runs.
    animationControllerStartPosition = animationController.transform.position;
    connectedLimbs = StickmanSkeletonUtils.GetConnectedLimbs(animationController.GetSkeletonLimbs(), physicsController.GetSkeletonLimbs());
    connectedSpecializedLimbs = StickmanSkeletonUtils.GetConnectedSpecializedLimbs(animationController, physicsController);
    animationController.Initialize(this);
    physicsController.Initialize(this);
    animationController.SetInitializationPose();
    physicsController.InitializePhysics();
  }

  public void LevelReset()
  {
    animationController.LevelReset();
    animationController.transform.position = animationControllerStartPosition;
  }

  public void ActivateStunt(string stuntName)
  {
    PlayStuntAnimation(stuntName);
  }

  public void StartRun(RunStartEventParams runStartEventParams)
  {
    PlayNonPhysicsAnimation("run", 0.5f);
  }

  public void RunJump(JumpEventParams runJumpParams)
  {
    CloneToAnimationLimbsAfterJump(runJumpParams);
    // Run-jump force is scaled by 500 here, so a jumpForce of 0.6 becomes 300; JumpCallback
    // applies its saved force without this factor.
    physicsController.ApplyJumpForce(runJumpParams.jumpDirection, 500* runJumpParams.jumpForce);
    physicsController.ShowAllGraphics(true);
    PlayNonPhysicsAnimation("stunt_stretch_0", 0.15f);
    physicsController.UseComponentFunc<Collider>(c => c.enabled = true);
  }

  public void JumpFromPosition(Vector2 jumpDirection, float jumpForce)
  {
    savedJumpDirection = jumpDirection;
    savedJumpForce = jumpForce;
    animationController.SetJumpFromPositionDirection(jumpDirection);
    PlayNonPhysicsAnimation("jump_from_position_blend", 0.5f);
  }

  public void JumpCallback()
  {
    CloneToAnimationLimbsAfterJump(new JumpEventParams() { jumpDirection = savedJumpDirection, jumpForce = savedJumpForce });
    physicsController.ApplyJumpForce(savedJumpDirection, savedJumpForce);
    physicsController.ShowAllGraphics(true);
    PlayNonPhysicsAnimation("stunt_stretch_0", 0.15f);
    physicsController.UseComponentFunc<Collider>(c => c.enabled = true);
  }

  public void CloneToAnimationLimbsAfterJump(JumpEventParams jumpParams)
  {
    physicsController.gameObject.SetActive(true);
    physicsController.InitializePhysics();
    animationController.ShowAllGraphics(false);
    physicsController.CloneLimbsToAnimationLimbs();
  }

  public void CloneToAnimationLimbs()
  {
    physicsController.gameObject.SetActive(true);
    physicsController.InitializePhysics();
    animationController.ShowAllGraphics(false);
    physicsController.CloneLimbsToAnimationLimbs();
  }

  public void PlayStuntAnimation(string stuntName)
  {
    animationController.PlayStuntAnimation(stuntName);
  }

  public void PlayNonPhysicsAnimation(string animationName , float crossFadeValue=0.5f)
  {
    animationController.PlayAnimation(animationName, crossFadeValue);
  }

  public void PlayJointsFrequencyAnimation(string animationName, float crossFadeValue = 0.5f)
  {
    animationController.PlayJointsFrequencyAnimation(animationName, crossFadeValue);
  }

  public void PlayJointsFrequencyAnimation(JointsFrequencyState jointFrequencyState, float crossFadeValue = 0.5f)
  {
    // Uses the enum member's name as the animation state name.
    animationController.PlayJointsFrequencyAnimation(jointFrequencyState.ToString(), crossFadeValue);
  }

  public void PlayPhysicsAnimation()
  {

  }

  /// <summary>
  /// Each frame runs joint frequencies, then joint info, then angle matching, then stabilization;
  /// only the angle match has no flag.
  /// </summary>
  void StepAnimation()
  {
    if (useDynamicJointsFrequency)
    {
      physicsController.UpdateJointsFreqency();
    }
    if (useJointsInfoAnimation)
    {
      physicsController.MatchJointsInfo();
    }
    MatchJointAngle();
    if (usePoseStabilization)
    {
      physicsController.StabilizePose();
    }
  }

  /// <summary>
  /// This is a linear search for the first entry whose animation-side limb name equals name; with
  /// no match it returns default(KeyValuePair), whose Key and Value are their types' defaults.
  /// </summary>
  public KeyValuePair<StickmanSkeletonLimb, StickmanSkeletonLimb> GetSkeletonLimbsPair(string name)
  {
    foreach (var l in connectedLimbs)
    {
      if (l.Key.GetLimbName() == name) return l;
    }

    return new KeyValuePair<StickmanSkeletonLimb, StickmanSkeletonLimb>();
  }

  public KeyValuePair<StickmanAnimationLimb, StickmanPhysicsLimb> GetLimbsPair (string name)
  {
    foreach (var l in connectedSpecializedLimbs)
    {
      if (l.Key.GetLimbName() == name) return l;
    }

    return new KeyValuePair<StickmanAnimationLimb, StickmanPhysicsLimb>();
  }

  void MatchJointAngle()
  {
    physicsController.MatchJointsWithAnimation();
  }
}

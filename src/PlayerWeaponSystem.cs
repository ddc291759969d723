/*
 * Switches the stickman between a physics-driven body and an animated, aim-controlled weapon pose.
 * ActivatePlayerWeapon1 starts slow motion that ends with weapon mode and swaps the visible body
 * to the animation model. It also schedules DeactivatePlayerWeapon after the player's configured
 * duration. While active, UpdateWeapon steers the arms and head toward an angle driven by
 * rotationDirection and copies that pose onto the physics limbs. DeactivatePlayerWeapon swaps the
 * graphics back and reapplies the physics limbs' captured motion, damped by how much of
 * slowmotionTime has passed. Physics animation returns half a second later.
 */
using System;
using UnityEngine;

/* All the physics motion will stop, animations start. Weapon appear on the hands of the player that are not physics driven. 
 * After few seconds, physics will be restored.*/
public class PlayerWeaponSystem : MonoBehaviour {

    public StickmanPlayer player;
    public StickmanPhysicsAnimation physicsAnimationController;
    [Header("PlayerWeapon")]
    public bool isActivatedWeapon;
    public float maxArmsRadius = 1.3f;
    public Transform armsIKHolder;
    public Transform legsIKHolder;
    public Transform[] resetGroup;
    public Transform head;
    public Transform rarmIK;
    public Transform larmIK;
    public float rotationSpeed = 7;
    public float rotationSmoothDampTime = .2f;
    public float headRotationOffset = 270;
    public float minHeadLocalRotation;
    public float maxHeadLocalRotation;
    private StickmanLimbPhysicsMotionInfo[] onEnterWeaponModeMotionInfo;
    public PlayerWeapon playerWeapon;
    public PlayerWeapon playerPhysicsModelWeapon;

    public LayerMask armsCollisionMask;
    public float armsCollisionRadius = .3f;
    
    public int rotationDirection;
    public float targetRotationAngleSmoothDamp;
    public float targetRotationAngle;
    public float currentRotationAngle;

    [Header("Settings")]
    public float slowmotionTime = 8;

    private Coroutine backSwitchCoroutine;
    private bool isRunningPlayerWeapon;
    private float slowmotionStartTime;

    public void ResetTransformGroup()
    {
        for (int i = 0; i < resetGroup.Length; i++)
        {
            // Each transform in resetGroup goes back to zero local position and rotation.
            resetGroup[i].localPosition = new Vector3(0,0,0);
            resetGroup[i].localRotation = Quaternion.Euler(0, 0, 0);
        }

        // The arms holder returns to its fixed local offset rather than to zero.
        armsIKHolder.transform.localPosition = new Vector3(0.368f, 0, 0);
        armsIKHolder.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    public void DeactivatePlayerWeapon()
    {
        // Makes repeated calls do nothing.
        if (!isActivatedWeapon)
        {
            return;
        }
        isActivatedWeapon = false;
        isRunningPlayerWeapon = false;

        // Captures the physics limbs' current motion, replacing the capture taken on activation.
        onEnterWeaponModeMotionInfo = StickmanSkeletonUtils.GetPhysicsLimbsMotionInfo(physicsAnimationController.physicsController);

        CoroutineManager.instance.RunActionNonDeltaTime(() =>
        {
            physicsAnimationController.usePhysicsAnimation = true;
            physicsAnimationController.useAutoGrab = true;
            physicsAnimationController.animationController.animator.enabled = true;
        }, .5f);

        physicsAnimationController.animationController.ShowAllGraphics(false);
        physicsAnimationController.physicsController.ShowAllGraphics(true);
        physicsAnimationController.physicsController.CloneLimbsToAnimationLimbs();

        armsIKHolder.gameObject.SetActive(false);

        // Fraction of slowmotionTime elapsed, clamped. With 8 and 2 seconds elapsed it is .25, so
        // velocities are scaled by .75 * .75 = .5625; after 8 seconds the limbs restart with no
        // motion.
        var slowmoMul = Mathf.Clamp01((Time.time - slowmotionStartTime) / slowmotionTime);

        for (int i = 0; i < onEnterWeaponModeMotionInfo.Length; i++)
        {
            onEnterWeaponModeMotionInfo[i].velocity *= (.75f * (1-slowmoMul));
            onEnterWeaponModeMotionInfo[i].angularVelocity *= (.75f * (1 - slowmoMul));
        }

        StickmanSkeletonUtils.ApplyMotionInfo(onEnterWeaponModeMotionInfo, physicsAnimationController.physicsController);

        // Cancels any pending scheduled deactivation so it cannot fire after this exit.
        if (backSwitchCoroutine != null)
        {
            CoroutineManager.instance.StopCoroutine(backSwitchCoroutine);
            backSwitchCoroutine = null;
        }

        CanvasManager.instance.inGameCanvasController.ShowPlayerWeaponGroup(isActivatedWeapon);
    }

    public void HideWeapon()
    {
        playerWeapon.gameObject.SetActive(false);
        playerPhysicsModelWeapon.gameObject.SetActive(false);
    }

    public void ShowPhysicsWeapon(bool show)
    {
        playerPhysicsModelWeapon.gameObject.SetActive(show);
    }

    public void ShowWeapon()
    {
        playerWeapon.gameObject.SetActive(true);
    }

    public void ActivatePlayerWeapon1()
    {
        // Refuses while weapon mode is running, while any slow motion is running, or while the
        // physics body is grabbing.
        if (isRunningPlayerWeapon || SinglentonMonoBehaviour<SlowmotionManager>.instance.isRunningSlowmotion || player.physicsAnimationController.physicsController.isGrabbing)
        {
            return;
        }

        CanvasManager.instance.inGameCanvasController.ResetWeaponRotationButtonStates();

        isActivatedWeapon = true;
        isRunningPlayerWeapon = true;
        slowmotionStartTime = Time.time;

        onEnterWeaponModeMotionInfo = StickmanSkeletonUtils.GetPhysicsLimbsMotionInfo(physicsAnimationController.physicsController);

        playerWeapon.gameObject.SetActive(true);
        playerPhysicsModelWeapon.gameObject.SetActive(true);

        // The passed condition becomes true once weapon mode is left.
        SinglentonMonoBehaviour<SlowmotionManager>.instance.CreateSlowmotion(
            new SlowmotionManager.SlowmotionParams(
                .05f, .5f, 0, .5f,
                () => !isActivatedWeapon
            )
        );

        physicsAnimationController.usePhysicsAnimation = false;
        physicsAnimationController.useAutoGrab = false;
        physicsAnimationController.animationController.ShowAllGraphics(true);
        physicsAnimationController.physicsController.ShowAllGraphics(false);
        physicsAnimationController.animationController.animator.enabled = false;
        armsIKHolder.gameObject.SetActive(true);

        // Aim restarts from angle 0 on every activation.
        targetRotationAngle = 0;
        currentRotationAngle = 0;
        targetRotationAngleSmoothDamp = 0;

        // The automatic exit uses the player's playerWeaponSlowmotionTime; the slowmotionTime
        // field only sets the exit damping.
        backSwitchCoroutine = CoroutineManager.instance.RunActionNonDeltaTime(() => DeactivatePlayerWeapon(), GameControllerBase.instance.stickmanPlayer.playerWeaponSlowmotionTime);

        CanvasManager.instance.inGameCanvasController.ShowPlayerWeaponGroup(true);
    }

    public void UpdateWeapon()
    {
        if (playerWeapon.ShootInput())
        {
            SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce("gun-shot", new SoundPlaySettings { volume = UnityEngine.Random.Range(.2f, .4f), pitch = UnityEngine.Random.Range(.8f, 1.2f) }, .1f);
        }

        // rotationDirection acts as an input sign: with speed 7, a direction of 1 lowers the
        // target angle by 7 degrees per call, -1 raises it, and 0 holds it.
        targetRotationAngle += -rotationDirection * rotationSpeed;
        // The smoothing time is multiplied by deltaTime so the damping is measured in frames, which
        // keeps aiming responsive under slow motion.
        currentRotationAngle = Mathf.SmoothDampAngle(currentRotationAngle, targetRotationAngle, ref targetRotationAngleSmoothDamp, rotationSmoothDampTime * Time.deltaTime);

        armsIKHolder.rotation = Quaternion.Euler(0, 0, currentRotationAngle);
        head.rotation = Quaternion.Euler(0, 0, currentRotationAngle + headRotationOffset);

        // Arm target lies maxArmsRadius from the holder along the aim angle; at 90 degrees with
        // radius 1.3 it is 1.3 units straight above.
        var armIKPos = armsIKHolder.position + (Quaternion.Euler(0, 0, currentRotationAngle) * Vector3.right).normalized * maxArmsRadius;

        // Flattened onto the z = 0 plane.
        armIKPos.z = 0;

        rarmIK.position = armIKPos;
        larmIK.position = armIKPos;

        // Copies the animated pose onto the physics limbs on every update so they follow the aim.
        physicsAnimationController.physicsController.CloneAnimationLimbsToPhysicsLimbs(physicsAnimationController.animationController);
    }
}

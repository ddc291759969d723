/*
 * Drives the animation-side stickman: it plays named animator states, sets the animator speed and
 * can put its limbs back in a saved pose. Initialize must run before SetInitializationPose or
 * LevelReset, since it records each limb's local position and rotation into arrays indexed like
 * startLimbs. LevelReset restores that pose and then plays "idle". EquipmentPlayerHolder equips
 * outfit items on this object as a skeleton holder.
 */
using UnityEngine;

// Joint stiffness levels, played as animator states of the same name; the game defines none.
public enum JointsFrequencyState
{
}

public class StickmanAnimationController : MonoBehaviour, IStickmanSkeletonHolder
{
    public Animator animator;
    public StickmanPhysicsAnimation animationPhysicsController;
    public string currentAnimation;
    public Vector2 jumpFromPositionDirection;

    /// <summary>
    /// Filled once by Initialize; entry i of startPositions and startRotations belongs to
    /// startLimbs[i].
    /// </summary>
    StickmanSkeletonLimb[] startLimbs;
    Vector3[] startPositions;
    Quaternion[] startRotations;

    public StickmanSkeletonLimb[] GetSkeletonLimbs()
    {
        // Searches the active children on every call, so limbs added after Initialize appear here
        // but are not restored by the saved pose.
        return GetComponentsInChildren<StickmanAnimationLimb>();
    }

    public void Initialize(StickmanPhysicsAnimation physicsAnimation)
    {
        animationPhysicsController = physicsAnimation;
        startLimbs = GetSkeletonLimbs();
        startPositions = new Vector3[startLimbs.Length];
        startRotations = new Quaternion[startLimbs.Length];
        for (int i = 0; i < startLimbs.Length; i++)
        {
            // Local values stay correct wherever the whole rig has since moved.
            startPositions[i] = startLimbs[i].transform.localPosition;
            startRotations[i] = startLimbs[i].transform.localRotation;
        }
    }

    public void SetInitializationPose()
    {
        for (int i = 0; i < startLimbs.Length; i++)
        {
            startLimbs[i].transform.localPosition = startPositions[i];
            startLimbs[i].transform.localRotation = startRotations[i];
        }
    }

    public void LevelReset()
    {
        SetInitializationPose();
        PlayAnimation("idle", 0f);
    }

    public void ShowAllGraphics(bool show)
    {
        StickmanSkeletonUtils.ShowGraphics(transform, show);
    }

    public void PlayAnimation(string animationName, float crossFadeValue)
    {
        // currentAnimation records the last state asked for, stunts included;
        // PlayJointsFrequencyAnimation does not change it.
        currentAnimation = animationName;
        animator.Play(animationName);
    }

    public void PlayStuntAnimation(string stuntName)
    {
        // Stunts use a fixed cross-fade value of 0.15.
        PlayAnimation(stuntName, 0.15f);
    }

    public void PlayJointsFrequencyAnimation(string animationName, float crossFadeValue)
    {
        animator.Play(animationName);
    }

    public void SetJumpFromPositionDirection(Vector2 direction)
    {
        jumpFromPositionDirection = direction;
    }

    // The run clip's root motion moves the rig, so its speed is the animator's.
    public void SetRunSpeed(float speed)
    {
        animator.speed = speed;
    }
}

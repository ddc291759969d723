/*
 * Name-based helpers shared by the stickman rigs. Limbs are found by GameObject name, and
 * animation limbs are paired with physics limbs of the same name. Physics limb velocities are
 * captured and put back by array index, and sprite renderers under a root are switched on or off.
 */
using System.Collections.Generic;
using UnityEngine;

public class StickmanSkeletonLimbLocation
{
    public Vector3 position;
    public Quaternion rotation;
}

public class StickmanLimbPhysicsMotionInfo
{
    public Vector3 velocity;
    public Vector3 angularVelocity;
}

public static class StickmanSkeletonUtils
{
    // Higher is the preferred aim target.
    public static Dictionary<string, int> limbsWeaponIKPriority = new Dictionary<string, int>()
    {
        { "head", 10 },
        { "spine1", 9 },
        { "spine0", 8 },
        { "larm1", 5 },
        { "rarm1", 5 },
        { "lleg1", 5 },
        { "rleg1", 5 },
        { "larm2", 3 },
        { "rarm2", 3 },
        { "lleg2", 3 },
        { "rleg2", 3 },
        { "lleg3", 1 },
        { "rleg3", 1 }
    };

    /// <summary>
    /// Linear search returning the first limb with that name, or null when none has it.
    /// </summary>
    public static StickmanSkeletonLimb GetSkeletonLimb(this StickmanSkeletonLimb[] limbs, string limbName)
    {
        foreach (var limb in limbs)
        {
            if (limb.GetLimbName() == limbName) return limb;
        }
        return null;
    }

    public static StickmanPhysicsLimb GetPhysicsLimb(StickmanPhysicsLimb[] limbs, string limbName)
    {
        return (StickmanPhysicsLimb)limbs.GetSkeletonLimb(limbName);
    }

    public static StickmanAnimationLimb GetSkeletonAnimationLimb(StickmanAnimationController controller, string limbName)
    {
        return (StickmanAnimationLimb)controller.GetSkeletonLimbs().GetSkeletonLimb(limbName);
    }

    /// <summary>
    /// Animation limbs without a same-named physics limb are left out; the same animation limb
    /// listed twice would make Add throw.
    /// </summary>
    public static Dictionary<StickmanSkeletonLimb, StickmanSkeletonLimb> GetConnectedLimbs(StickmanSkeletonLimb[] animationLimbs,
        StickmanSkeletonLimb[] physicsLimbs)
    {
        var connected = new Dictionary<StickmanSkeletonLimb, StickmanSkeletonLimb>();
        foreach (var limb in animationLimbs)
        {
            var physicsLimb = physicsLimbs.GetSkeletonLimb(limb.GetLimbName());
            if (physicsLimb != null)
            {
                connected.Add(limb, physicsLimb);
            }
        }
        return connected;
    }

    public static Dictionary<StickmanAnimationLimb, StickmanPhysicsLimb> GetConnectedSpecializedLimbs(StickmanAnimationController animationController,
        StickmanPhysicsController physicsController)
    {
        var connected = new Dictionary<StickmanAnimationLimb, StickmanPhysicsLimb>();
        // The foreach casts each limb to StickmanAnimationLimb, so the controller's limbs must all
        // be of that type.
        foreach (StickmanAnimationLimb limb in animationController.GetSkeletonLimbs())
        {
            var physicsLimb = GetPhysicsLimb(physicsController.physicsLimbs, limb.GetLimbName());
            if (physicsLimb != null)
            {
                connected.Add(limb, physicsLimb);
            }
        }
        return connected;
    }

    /// <summary>
    /// Entry i holds the velocities of physicsLimbs[i], so the snapshot follows this controller's
    /// limb order.
    /// </summary>
    public static StickmanLimbPhysicsMotionInfo[] GetPhysicsLimbsMotionInfo(StickmanPhysicsController physicsController)
    {
        var limbs = physicsController.physicsLimbs;
        var motionInfo = new StickmanLimbPhysicsMotionInfo[limbs.Length];
        for (int i = 0; i < limbs.Length; i++)
        {
            var body = limbs[i].GetComponent<Rigidbody>();
            motionInfo[i] = new StickmanLimbPhysicsMotionInfo();
            motionInfo[i].velocity = body.velocity;
            motionInfo[i].angularVelocity = body.angularVelocity;
        }
        return motionInfo;
    }

    public static void ApplyMotionInfo(StickmanLimbPhysicsMotionInfo[] motionInfo, StickmanPhysicsController physicsController)
    {
        // Expects a snapshot from GetPhysicsLimbsMotionInfo of a rig whose physicsLimbs are in the
        // same order and at least as many.
        for (int i = 0; i < motionInfo.Length; i++)
        {
            var body = physicsController.physicsLimbs[i].GetComponent<Rigidbody>();
            body.velocity = motionInfo[i].velocity;
            body.angularVelocity = motionInfo[i].angularVelocity;
        }
    }

    // Walks the hierarchy by hand so graphics under inactive objects are reached too.
    internal static void ShowGraphics(Transform root, bool show)
    {
        // Only SpriteRenderers change, each one on the root and on every descendant, whether
        // active or not.
        foreach (var spriteRenderer in root.GetComponents<SpriteRenderer>())
        {
            spriteRenderer.enabled = show;
        }
        for (int i = 0; i < root.childCount; i++)
        {
            ShowGraphics(root.GetChild(i), show);
        }
    }
}

/*
 * Runs a stickman's ragdoll of hinged limbs. Initialize links every limb to this controller and
 * stops the rig colliding with itself, then InitializePhysics saves or rebuilds the joints and
 * freezes the bodies. Jump and torque calls move the bodies, and StepGrab lets a hand hang the
 * ragdoll from a Grab box. The clone and match methods pass poses between physics limbs and the
 * animation limbs of the same names, and hits on a limb come back out through three events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Read by listeners of the collision event; StickmanEnemy scales this threshold by
/// StickmanPlayer.damageNormalizer before comparing a hit's damage with it.
/// </summary>
[Serializable]
public class CollisionDamageParameters
{
    public float minCollisionDamageThreshold = 100f;
}

/// <summary>
/// Saved per limb by SaveJoints for turning its hinge toward the same-named animation limb: the
/// joint, that limb's transform, an angle offset and both rotations from the starting pose.
/// </summary>
public class JointAngleCalculationInfo
{
    public HingeJoint joint;
    public Transform targetTransform;
    public float worldAngleToZeroAngle;
    public Quaternion startTargetLocalRotation;
    public Quaternion startJointRotation;
}

public class StickmanPhysicsController : MonoBehaviour
{
    /// <summary>
    /// The current hold. offset is the hand's position minus the grab's when the hold began, so
    /// grab position plus offset is where the hand is kept; grabBody is null when the grab has no
    /// Rigidbody.
    /// </summary>
    public class GrabLimb
    {
        public StickmanPhysicsLimb limb;
        public Grab grab;
        public Rigidbody grabBody;
        public Vector3 offset;
    }

    /// <summary>
    /// Only these two hand limbs, found by name, can take a Grab.
    /// </summary>
    static readonly string[] grabLimbNames = { "larm2", "rarm2" };

    public StickmanPhysicsLimb[] physicsLimbs;
    public bool useAutoGrab;
    public bool isGrabbing;
    public CollisionDamageParameters collisionDamageParameters = new CollisionDamageParameters();

    public Action<CollisionDamageArgs, StickmanPhysicsLimb> OnLimbCollisionDamage;
    public Action<BulletDamageArgs, StickmanPhysicsLimb> OnLimbBulletDamage;
    public Action<OtherDamageArgs, StickmanPhysicsLimb> OnLimbOtherDamage;

    StickmanPhysicsAnimation physicsAnimation;
    /// <summary>
    /// Joint settings of each limb, saved on the first InitializePhysics; an empty dictionary means
    /// nothing is saved yet.
    /// </summary>
    Dictionary<StickmanPhysicsLimb, HingeJointSettingsHolder> jointsSettings;
    /// <summary>
    /// Only limbs whose joint has a connected body get an entry.
    /// </summary>
    Dictionary<StickmanPhysicsLimb, JointAngleCalculationInfo> jointsInfo;
    GrabLimb grabLimb;
    /// <summary>
    /// The grab an Ungrab(true) let go of; StepGrab skips it until no hand touches it.
    /// </summary>
    Grab releasedGrab;

    public StickmanSkeletonLimb[] GetSkeletonLimbs()
    {
        return physicsLimbs;
    }

    /// <summary>
    /// Must run before InitializePhysics, which needs the dictionaries and physicsAnimation set
    /// here; each limb's controller link is what carries its damage back to the events.
    /// </summary>
    public void Initialize(StickmanPhysicsAnimation physicsAnimation)
    {
        this.physicsAnimation = physicsAnimation;
        jointsSettings = new Dictionary<StickmanPhysicsLimb, HingeJointSettingsHolder>();
        jointsInfo = new Dictionary<StickmanPhysicsLimb, JointAngleCalculationInfo>();
        var colliders = new List<Collider>();
        foreach (var limb in physicsLimbs)
        {
            limb.controller = this;
            colliders.AddRange(limb.GetComponents<Collider>());
        }
        // The rig's own limbs never collide with each other.
        var ownColliders = colliders.ToArray();
        foreach (var collider in ownColliders)
        {
            PhysicsUtils.EnableCollision(ownColliders, collider, false);
        }
    }

    public void InitializePhysics()
    {
        // Any hold is dropped without hold-off, so a grab can be taken again right away.
        Ungrab(false);
        if (jointsSettings.Count == 0)
        {
            SaveJoints();
        }
        else
        {
            // Joints destroyed on death come back from the saved settings.
            foreach (var limb in physicsLimbs)
            {
                if (!limb.hj)
                {
                    limb.hj = HingeJointUtils.GetJoint(limb.GetComponent<Rigidbody>(), jointsSettings[limb]);
                }
            }
        }
        // Every body ends kinematic and still, whether or not its joint was rebuilt.
        foreach (var limb in physicsLimbs)
        {
            var body = limb.GetComponent<Rigidbody>();
            body.isKinematic = true;
            body.velocity = new Vector3();
            body.angularVelocity = new Vector3();
        }
    }

    /// <summary>
    /// Runs once, while the rig is in its starting pose, so the rotations stored are those of that
    /// pose.
    /// </summary>
    void SaveJoints()
    {
        var animationController = physicsAnimation.animationController;
        var animationSpine = StickmanSkeletonUtils.GetSkeletonAnimationLimb(animationController, "spine0").GetLimbTransform();
        foreach (var limb in physicsLimbs)
        {
            var hj = limb.hj;
            var connected = hj.connectedBody;
            jointsSettings[limb] = HingeJointUtils.GetSettings(hj);
            // A limb with no connected body keeps its settings for rebuilding but gets no angle
            // info.
            if (connected == null) continue;
            var name = limb.GetLimbName();
            var target = StickmanSkeletonUtils.GetSkeletonAnimationLimb(animationController, name).GetLimbTransform();
            bool leg1 = name.Contains("leg1");
            jointsInfo[limb] = new JointAngleCalculationInfo()
            {
                joint = hj,
                targetTransform = target,
                // leg1 targets are read relative to spine0 and turned by 90 degrees (PhysicsUtils); this undoes the turn.
                worldAngleToZeroAngle = leg1 ? -90f : 0f,
                startTargetLocalRotation = leg1 ? target.localRotation * Quaternion.Inverse(animationSpine.localRotation) : target.localRotation,
                startJointRotation = Quaternion.Inverse(connected.transform.rotation) * limb.transform.rotation
            };
        }
    }

    public void ShowAllGraphics(bool show)
    {
        StickmanSkeletonUtils.ShowGraphics(transform, show);
    }

    /// <summary>
    /// Called each step: while holding, it drags the free limbs along with the grab; otherwise it
    /// looks for a hand overlapping some Grab and takes the first one found.
    /// </summary>
    public void StepGrab()
    {
        if (isGrabbing)
        {
            if (!IsLive(grabLimb.limb))
            {
                Ungrab(false);
                return;
            }
            // The whole ragdoll hangs from the grab point by the holding hand and moves with it.
            Vector3 shift = grabLimb.grab.transform.position + grabLimb.offset - grabLimb.limb.transform.position;
            Vector3 velocity = grabLimb.grabBody != null ? grabLimb.grabBody.velocity : new Vector3();
            // Kinematic limbs stay put. Example: the grab moves from (0,0,0) to (1,0,0) while the
            // hand is still where it was, so shift is (1,0,0) and every free limb moves one unit
            // along x and takes the grab body's velocity.
            foreach (var limb in physicsLimbs)
            {
                var body = limb.GetComponent<Rigidbody>();
                if (body.isKinematic) continue;
                limb.transform.position += shift;
                body.velocity = velocity;
            }
            return;
        }
        bool touchesReleased = false;
        var grabs = FindObjectsOfType<Grab>();
        foreach (var limbName in grabLimbNames)
        {
            var hand = StickmanSkeletonUtils.GetPhysicsLimb(physicsLimbs, limbName);
            if (hand == null || !IsLive(hand)) continue;
            var handCollider = hand.GetComponent<Collider>();
            foreach (var grab in grabs)
            {
                // The hand touches the grab when its collider overlaps the grab's box.
                var inGrab = Physics.OverlapBox(grab.transform.position, grab.transform.lossyScale * 0.5f, grab.transform.rotation, ~0);
                // The box is a unit cube scaled by the grab's transform, and colliders on every
                // layer count.
                if (Array.IndexOf(inGrab, handCollider) < 0) continue;
                // Touching the held-off grab is only recorded, which keeps releasedGrab set for
                // the next step.
                if (grab == releasedGrab)
                {
                    touchesReleased = true;
                    continue;
                }
                grabLimb = new GrabLimb()
                {
                    limb = hand,
                    grab = grab,
                    grabBody = grab.GetComponent<Rigidbody>(),
                    offset = hand.transform.position - grab.transform.position
                };
                isGrabbing = true;
                foreach (var listener in grab.GetComponents<IGrabListener>())
                {
                    listener.OnGrab(grabLimb, grabLimb.grabBody);
                }
                return;
            }
        }
        // Once neither hand touches the released grab, the hold-off ends and it can be taken
        // again.
        if (!touchesReleased) releasedGrab = null;
    }

    // holdOffReleased: the released grab is not taken again until the hands have left it.
    public void Ungrab(bool holdOffReleased)
    {
        if (!isGrabbing) return;
        var released = grabLimb;
        // State is cleared before listeners run, so a listener sees this controller as not
        // grabbing.
        isGrabbing = false;
        grabLimb = null;
        if (holdOffReleased) releasedGrab = released.grab;
        foreach (var listener in released.grab.GetComponents<IGrabListener>())
        {
            listener.OnUngrab(released);
        }
    }

    /// <summary>
    /// Every limb gets the same velocity, force over the whole rig's mass; for example force 10 on
    /// a rig of mass 5 gives 2 units per second per unit of direction, so the direction's length
    /// also scales the result.
    /// </summary>
    public void ApplyJumpForce(Vector2 direction, float force)
    {
        Vector3 velocity = (Vector3)direction * (force / TotalMass());
        foreach (var limb in physicsLimbs)
        {
            var body = limb.GetComponent<Rigidbody>();
            body.isKinematic = false;
            body.velocity = velocity;
            body.angularVelocity = new Vector3();
        }
    }

    /// <summary>
    /// Uses groundTorque when any live limb overlaps something outside this rig, airTorque
    /// otherwise, and adds torque * deltaTime / total mass to the z angular velocity of the free
    /// spine limbs; for example torque 50, deltaTime 0.02 and mass 5 add 0.2.
    /// </summary>
    public void ApplyTorque(float airTorque, float groundTorque)
    {
        float torque = IsTouchingSomething() ? groundTorque : airTorque;
        var change = new Vector3(0f, 0f, torque * Time.deltaTime / TotalMass());
        foreach (var limb in physicsLimbs)
        {
            var body = limb.GetComponent<Rigidbody>();
            if (limb.GetLimbName().StartsWith("spine") && !body.isKinematic)
            {
                body.angularVelocity += change;
            }
        }
    }

    public void UseComponentFunc<T>(Action<T> func)
    {
        foreach (var limb in physicsLimbs)
        {
            foreach (var component in limb.GetComponents<T>())
            {
                func(component);
            }
        }
    }

    // The physics limbs take the animated pose.
    public void CloneLimbsToAnimationLimbs()
    {
        foreach (var pair in physicsAnimation.connectedSpecializedLimbs)
        {
            pair.Value.transform.position = pair.Key.transform.position;
            pair.Value.transform.rotation = pair.Key.transform.rotation;
        }
    }

    // The animation limbs take the physics pose (parents come first in physicsLimbs).
    public void CloneAnimationLimbsToPhysicsLimbs(StickmanAnimationController animationController)
    {
        foreach (var limb in physicsLimbs)
        {
            var animationLimb = StickmanSkeletonUtils.GetSkeletonAnimationLimb(animationController, limb.GetLimbName());
            animationLimb.transform.position = limb.transform.position;
            animationLimb.transform.rotation = limb.transform.rotation;
        }
    }

    // The joints keep the stiffness they were set up with: no joints frequency state is played.
    public void UpdateJointsFreqency()
    {
    }

    // Follows joints rebuilt by InitializePhysics and drops destroyed ones.
    public void MatchJointsInfo()
    {
        foreach (var pair in jointsInfo)
        {
            // A joint destroyed since saving is read back as null here, and
            // MatchJointsWithAnimation then skips it.
            pair.Value.joint = pair.Key.hj;
        }
    }

    public void MatchJointsWithAnimation()
    {
        foreach (var pair in jointsInfo)
        {
            if (pair.Value.joint)
            {
                PhysicsUtils.MatchJointWithTransform(pair.Value, pair.Key.GetLimbName(), physicsAnimation.animationController);
            }
        }
    }

    // Keeps the ragdoll in one piece: each free limb is put back on its hinge point on the connected limb (parents first).
    public void StabilizePose()
    {
        foreach (var limb in physicsLimbs)
        {
            var hj = limb.hj;
            if (!hj || hj.connectedBody == null || limb.GetComponent<Rigidbody>().isKinematic) continue;
            // The shift is the connected anchor's world point minus this limb's anchor in world
            // space; for example, an anchor that drifted 0.1 along x past its connected anchor
            // moves the limb back by 0.1.
            limb.transform.position += hj.connectedBody.transform.TransformPoint(hj.connectedAnchor) - limb.transform.TransformPoint(hj.anchor);
        }
    }

    float TotalMass()
    {
        float mass = 0f;
        foreach (var limb in physicsLimbs)
        {
            mass += limb.GetComponent<Rigidbody>().mass;
        }
        return mass;
    }

    /// <summary>
    /// Overlap boxes use half the limb's lossy scale as half extents; this rig's own limb colliders
    /// are passed over, but any other collider, another rig's limbs included, counts as touching.
    /// </summary>
    bool IsTouchingSomething()
    {
        foreach (var limb in physicsLimbs)
        {
            if (!IsLive(limb)) continue;
            foreach (var collider in Physics.OverlapBox(limb.transform.position, limb.transform.lossyScale * 0.5f, limb.transform.rotation, ~0))
            {
                var other = collider.GetComponent<StickmanPhysicsLimb>();
                if (other == null || other.controller != this) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A limb is live when its first collider is enabled and its body is not kinematic.
    /// </summary>
    static bool IsLive(StickmanPhysicsLimb limb)
    {
        return limb.GetComponent<Collider>().enabled && !limb.GetComponent<Rigidbody>().isKinematic;
    }
}

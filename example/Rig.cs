using System.Collections.Generic;
using UnityEngine;

// Builds a stickman as a scene holds it: root (StickmanPlayer / StickmanEnemy go here)
//   physicsAnimation (StickmanPhysicsAnimation) / physics (StickmanPhysicsController, flat physics limbs)
//   animation (StickmanAnimationController, Animator, nested animation limbs)
// The Animator is not under StickmanPhysicsAnimation, so an animation event's JumpCallback reaches the root only.
public static class Rig
{
    // Name, joint parent, centre x and y above the feet, width, height, mass; parents come first. About 2 units tall.
    static readonly (string name, string parent, float x, float y, float w, float h, float mass)[] limbs =
    {
        ("spine0", null, 0f, 1.2f, 0.2f, 0.36f, 8f),
        ("spine1", "spine0", 0f, 1.56f, 0.22f, 0.36f, 8f),
        ("head", "spine1", 0f, 1.87f, 0.26f, 0.26f, 4f),
        ("larm1", "spine1", -0.04f, 1.52f, 0.1f, 0.4f, 2f),
        ("larm2", "larm1", -0.04f, 1.1f, 0.09f, 0.44f, 2f),
        ("rarm1", "spine1", 0.04f, 1.52f, 0.1f, 0.4f, 2f),
        ("rarm2", "rarm1", 0.04f, 1.1f, 0.09f, 0.44f, 2f),
        ("lleg1", "spine0", -0.06f, 0.795f, 0.14f, 0.45f, 3f),
        ("lleg2", "lleg1", -0.06f, 0.345f, 0.12f, 0.45f, 3f),
        ("lleg3", "lleg2", 0f, 0.07f, 0.25f, 0.1f, 1f),
        ("rleg1", "spine0", 0.06f, 0.795f, 0.14f, 0.45f, 3f),
        ("rleg2", "rleg1", 0.06f, 0.345f, 0.12f, 0.45f, 3f),
        ("rleg3", "rleg2", 0.12f, 0.07f, 0.25f, 0.1f, 1f),
    };

    // feet: the point under the feet (the lowest box starts 0.02 above it). A player's ragdoll starts
    // inactive (the first jump turns it on), auto-grabs and gets an EquipmentPlayerHolder on the root;
    // an enemy's ragdoll is active. Returns the rig; its transform.parent is the root.
    public static StickmanPhysicsAnimation Stickman(string name, Vector3 feet, int layer, bool player)
    {
        var root = Build.Node(name, null, feet, layer);
        var physicsAnimation = Build.Node("physicsAnimation", root.transform, feet, layer).AddComponent<StickmanPhysicsAnimation>();
        var animationObject = Build.Node("animation", root.transform, feet, layer);
        var animation = animationObject.AddComponent<StickmanAnimationController>();
        animation.animator = animationObject.AddComponent<Animator>();
        var physicsObject = Build.Node("physics", physicsAnimation.transform, feet, layer);
        var physics = physicsObject.AddComponent<StickmanPhysicsController>();

        var animationLimbs = new Dictionary<string, Transform>();
        var physicsLimbs = new Dictionary<string, StickmanPhysicsLimb>();
        var limbList = new List<StickmanPhysicsLimb>();
        foreach (var l in limbs)
        {
            var centre = feet + new Vector3(l.x, l.y, 0f);
            // leg1 sits beside spine0, not under it: PhysicsUtils reads its angle relative to spine0.
            var animationParent = l.parent == null || l.name.EndsWith("leg1") ? animationObject.transform : animationLimbs[l.parent];
            var animationLimb = Build.Node(l.name, animationParent, centre, layer);
            animationLimb.AddComponent<StickmanAnimationLimb>();
            Build.Node("graphic", animationLimb.transform, centre, layer).AddComponent<SpriteRenderer>();
            animationLimbs[l.name] = animationLimb.transform;

            var limbObject = Build.Node(l.name, physicsObject.transform, centre, layer);
            Build.Node("graphic", limbObject.transform, centre, layer).AddComponent<SpriteRenderer>();
            // The collider box is the transform's scale.
            limbObject.transform.localScale = new Vector3(l.w, l.h, 0.2f);
            var body = limbObject.AddComponent<Rigidbody>();
            body.mass = l.mass;
            body.isKinematic = true;
            limbObject.AddComponent<BoxCollider>();
            var limb = limbObject.AddComponent<StickmanPhysicsLimb>();
            limb.controller = physics;
            limb.hj = limbObject.AddComponent<HingeJoint>();
            limb.hj.axis = new Vector3(0f, 0f, 1f);
            limb.hj.useSpring = true;
            limb.hj.spring = new JointSpring() { spring = 300f, damper = 10f };
            if (l.parent != null)
            {
                // Hinge at the end of this limb that meets the parent, on the parent's axis.
                var parent = physicsLimbs[l.parent];
                var parentCentre = parent.transform.position;
                float jointY = centre.y > parentCentre.y ? centre.y - l.h / 2f : centre.y + l.h / 2f;
                limb.hj.connectedBody = parent.GetComponent<Rigidbody>();
                limb.hj.anchor = new Vector3((parentCentre.x - centre.x) / l.w, (jointY - centre.y) / l.h, 0f);
            }
            physicsLimbs[l.name] = limb;
            limbList.Add(limb);
        }

        physics.physicsLimbs = limbList.ToArray();
        physicsAnimation.animationController = animation;
        physicsAnimation.physicsController = physics;
        if (player)
        {
            physics.useAutoGrab = true;
            physicsObject.SetActive(false);
            root.AddComponent<EquipmentPlayerHolder>().animationController = animation;
        }
        return physicsAnimation;
    }
}

/*
 * Static physics helpers working in the XY plane: collision toggling, closest points, signed
 * angles, driving hinge springs toward an animated pose, collision damage, layer tests and
 * root-relative limb placement.
 */
using System.Linq;
using UnityEngine;

public static class PhysicsUtils
{
    public static void EnableCollision(Collider[] colliders, Collider collider, bool enableCollision)
    {
        for(int i = 0; i < colliders.Length; i++)
        {
            // IgnoreCollision takes the negation, so enableCollision true clears the ignore flag
            // for each pair.
            Physics.IgnoreCollision(colliders[i], collider, !enableCollision);
        }
    }

    public static Vector2 GetClosestColliderPoint(Collider[] colliders, Vector2 point)
    {
        // Starts far away so that any real point is closer; a null or empty array returns this
        // start value. Distances are compared in XY only.
        Vector2 closestPoint = new Vector2(float.MinValue, float.MinValue);
        
        if(colliders != null && colliders.Length > 0)
        {
            for(int i = 0; i < colliders.Length; i++)
            {
                for(int j = 0; j < colliders.Length; j++)
                {
                    Vector3 newClosestPoint = colliders[j].ClosestPoint(point);
                    if((point - (Vector2)newClosestPoint).sqrMagnitude < (point - closestPoint).sqrMagnitude)
                    {
                        closestPoint = newClosestPoint;
                    }
                }
            }
        }

        return closestPoint;
    }

    public static float GetSignedAngle(Quaternion rotationA, Quaternion rotationB)
    {
        // Each up vector is reduced to its XY angle, and DeltaAngle gives the shortest signed
        // difference. For example, identity (90°) against a 90° z turn (180°) yields 90.
        Vector3 dirA = rotationA * Vector3.up;
        Vector3 dirB = rotationB * Vector3.up;
        float angleA = Mathf.Atan2(dirA.y, dirA.x) * Mathf.Rad2Deg;
        float angleB = Mathf.Atan2(dirB.y, dirB.x) * Mathf.Rad2Deg;
        return Mathf.DeltaAngle(angleA, angleB);
    }

    public static float GetSignedAngle(Vector2 direction)
    {
         Vector2 dirA = direction;
         // The reference is world up at 90°, so direction (1, 0) at 0° yields 90.
         Vector3 dirB = Quaternion.Euler(0,0,0) * Vector3.up;
         float a = Mathf.Atan2(dirA.y, dirA.x) * Mathf.Rad2Deg;
         float b = Mathf.Atan2(dirB.y, dirB.x) * Mathf.Rad2Deg;
         return Mathf.DeltaAngle(a, b);
    }

    private delegate float AngleClamper(float angle);
    public static void MatchJointWithTransform(JointAngleCalculationInfo info, string limbName, StickmanAnimationController animationController = null)
    {
        // JointSpring is a struct, so it is copied, changed and assigned back.
        JointSpring spring = info.joint.spring;
        AngleClamper angleClamper = StandartClampAngle;

        // Names containing arm2 or leg3 use ArmsClampAngle, which leaves angles of -180 and above
        // unwrapped.
        if(limbName.Contains("arm2"))
        {
            angleClamper = ArmsClampAngle;
        }
        else if(limbName.Contains("leg3"))
        {
            angleClamper = ArmsClampAngle;
        }

        float toWrite =-180;
        if(limbName.Contains("leg1"))
        {
            // For leg1, the target is turned 90° and taken relative to spine0's local rotation, so
            // animationController must be given. The joint's zero-angle offset and the
            // start-rotation difference are added in both branches.
            toWrite = angleClamper((info.targetTransform.localRotation * Quaternion.Euler(0, 0, 90) * Quaternion.Inverse(StickmanSkeletonUtils.GetSkeletonAnimationLimb(animationController, "spine0").GetLimbTransform().localRotation)).eulerAngles.z + info.worldAngleToZeroAngle + GetSignedAngle(info.startTargetLocalRotation, info.startJointRotation));
        }
        else
        {
            toWrite = angleClamper(info.targetTransform.localRotation.eulerAngles.z + info.worldAngleToZeroAngle + GetSignedAngle(info.startTargetLocalRotation, info.startJointRotation));
        }
        spring.targetPosition = toWrite;
        info.joint.spring = spring;
    }

    public static void MatchJointWithTransform(HingeJoint joint, Transform target)
    {
        JointSpring spring = joint.spring;
        spring.targetPosition = target.rotation.eulerAngles.z;
        joint.spring = spring;
    }

    private static float StandartClampAngle(float angle)
    {
        if(angle >= 180)
        {
            // Wraps by one turn: 270 becomes -90, -200 becomes 160 and 180 becomes -180.
            return -(360 - angle);
        }
        else if(angle <= -180)
        {
            return angle + 360;
        }
        else
        {
            return angle;
        }
    }

	private static float ArmsClampAngle(float angle)
    {
        // Only values below -180 are shifted: -200 becomes 160, while 270 stays 270.
        if(angle >= -180)
        {
            return angle;
        }
        else if(angle < -180)
        {
            return angle + 360;
        }
        else
        {
            return 0;
        }
    }

    public static float GetDamageByCollision(Collision collision)
    {
        // For example, relative speed 4 and impulse 2 give 4 × 2 × 5 = 40.
        return collision.relativeVelocity.magnitude * collision.impulse.magnitude * 5f;
    }

    public static bool LayerIsInLayerMask(int layer, LayerMask layerMask)
    {
        // OR-ing the layer bit leaves the mask unchanged only when that bit is already set.
        return layerMask == (layerMask | (1 << layer));
    }
	
	public static void ApplyLimbLocationRelative(Transform root, Transform limb, StickmanSkeletonLimbLocation location)
	{
        // The offset is added in world space without rotating it by root, and only the z angle of
        // the combined rotation is kept.
        limb.position = root.position + location.position;
        limb.rotation = Quaternion.Euler(0, 0, (root.rotation * location.rotation).eulerAngles.z);
	}
	
	public static StickmanSkeletonLimbLocation GetLimbLocationRelative(Transform root, Transform limb)
	{
        // Counterpart of ApplyLimbLocationRelative: a world-space offset plus the rotation taking
        // root's up onto limb's up.
        return new StickmanSkeletonLimbLocation()
        {
            position = limb.position - root.position,
            rotation = Quaternion.FromToRotation(root.up, limb.up)
        };
	}
}

using UnityEngine;

namespace BraneNor.WeaponIK
{
    /// <summary>
    /// Two-bone IK in the XY plane: upper is the parent of lower, lower the parent of end, and the
    /// bones turn around z so that end reaches target (its IKAnchor's transform).
    /// </summary>
    public class IKLimb2D : MonoBehaviour
    {
        public Transform upper;
        public Transform lower;
        public Transform end;
        public Transform target;
        // Which side the elbow bends to.
        public bool flip;

        public void UpdateIK()
        {
            Vector3 toTarget = target.position - upper.position;
            float upperLength = (lower.position - upper.position).magnitude;
            float lowerLength = (end.position - lower.position).magnitude;
            // Out of reach the arm points straight at the target, too close it folds.
            float distance = Mathf.Clamp(toTarget.magnitude, Mathf.Abs(upperLength - lowerLength) + 0.0001f, upperLength + lowerLength - 0.0001f);
            // Law of cosines: the angle at the shoulder between the target line and the upper bone.
            float cos = (upperLength * upperLength + distance * distance - lowerLength * lowerLength) / (2f * upperLength * distance);
            float shoulderAngle = Mathf.Acos(Mathf.Clamp(cos, -1f, 1f)) * Mathf.Rad2Deg;
            float upperAngle = Angle(toTarget) + (flip ? -shoulderAngle : shoulderAngle);

            Rotate(upper, Mathf.DeltaAngle(Angle(lower.position - upper.position), upperAngle));
            Rotate(lower, Mathf.DeltaAngle(Angle(end.position - lower.position), Angle(target.position - lower.position)));
        }

        static float Angle(Vector3 direction)
        {
            return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        }

        static void Rotate(Transform bone, float degrees)
        {
            bone.rotation = Quaternion.Euler(0f, 0f, degrees) * bone.rotation;
        }
    }
}

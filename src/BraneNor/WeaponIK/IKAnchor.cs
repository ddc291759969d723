using UnityEngine;

namespace BraneNor.WeaponIK
{
    /// <summary>
    /// A point a hand reaches for; its limb solves toward this object's transform.
    /// </summary>
    public class IKAnchor : MonoBehaviour
    {
        public IKLimb2D ikLimb2D;
    }
}

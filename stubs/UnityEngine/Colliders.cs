// Stand-in for Unity's engine (UnityEngine): colliders (axis-aligned boxes) and collision data.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // The box of the transform: centred on its position, sized by its lossy scale, rotation ignored.
        internal Vector3 min => transform.position - half;
        internal Vector3 max => transform.position + half;
        private Vector3 half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
            }
        }

        /// <summary>
        /// Any collider clamps to that box; Unity follows the collider's own shape and rotation.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            return new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
        }
    }

    /// <summary>
    /// Unlike Unity's BoxCollider, there is no size or center, so the box is the transform's alone.
    /// </summary>
    public class BoxCollider : Collider
    {
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public Vector3 impulse { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin { get; }
        public Vector3 direction { get; }

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }
}

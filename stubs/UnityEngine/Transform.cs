// Stand-in for Unity's engine (UnityEngine): transform hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform par;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        /// <summary>
        /// This property is read-only here; in Unity, parent can also be set, which re-parents the
        /// object.
        /// </summary>
        public Transform parent => par;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return par is null ? localPosition : par.TransformPoint(localPosition); }
            set { localPosition = par is null ? value : par.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return par is null ? localRotation : par.rotation * localRotation; }
            set { localRotation = par is null ? value : Quaternion.Inverse(par.rotation) * value; }
        }

        public Vector3 lossyScale => par is null ? localScale : Mul(par.lossyScale, localScale);

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        public int childCount => children.Count;

        public Vector3 TransformPoint(Vector3 position) => this.position + rotation * Mul(lossyScale, position);

        public Vector3 InverseTransformPoint(Vector3 position) => Div(Quaternion.Inverse(rotation) * (position - this.position), lossyScale);

        public Transform GetChild(int index) => children[index];

        // Keeps the world position, rotation and scale, like Unity's default.
        public void SetParent(Transform parent)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            Attach(parent);
            position = p;
            rotation = r;
            localScale = par is null ? s : Div(s, par.lossyScale);
            Core.Refresh(go);
        }

        internal void Attach(Transform parent)
        {
            par?.children.Remove(this);
            par = parent;
            par?.children.Add(this);
        }

        public void SetAsFirstSibling()
        {
            // With no parent this does nothing; in Unity a root object moves among the scene's
            // root objects.
            if (!(par is null))
            {
                par.children.Remove(this);
                par.children.Insert(0, this);
            }
        }

        public void SetAsLastSibling()
        {
            if (!(par is null))
            {
                par.children.Remove(this);
                par.children.Add(this);
            }
        }

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }
}

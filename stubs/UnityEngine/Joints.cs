// Stand-in for Unity's engine (UnityEngine): joints, which hold their settings and configure their connected anchor (no solver).
namespace UnityEngine
{
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
        public Vector3 axis { get; set; } = Vector3.right;
        public bool autoConfigureConnectedAnchor { get; set; } = true;
        public Vector3 connectedAnchor { get; set; }
        public float breakForce { get; set; } = float.PositiveInfinity;
        public float breakTorque { get; set; } = float.PositiveInfinity;
        public float connectedMassScale { get; set; } = 1f;
        public float massScale { get; set; } = 1f;
        // No solver, so the joint never carries force.
        public Vector3 currentForce => new Vector3();
        public Vector3 currentTorque => new Vector3();
        public bool enablePreprocessing { get; set; } = true;
        public bool enableCollision { get; set; }

        // Set up once with the scene, in the pose it was built in (as the editor stores it): the connected
        // anchor is then this anchor seen from the connected body.
        internal void ConfigureConnectedAnchor()
        {
            if (autoConfigureConnectedAnchor && connectedBody != null)
            {
                connectedAnchor = connectedBody.transform.InverseTransformPoint(transform.TransformPoint(anchor));
            }
        }
    }

    public class HingeJoint : Joint
    {
        // z turn of this body relative to the connected body (or the world), in -180..180.
        public float angle
        {
            get
            {
                float reference = connectedBody != null ? connectedBody.transform.rotation.eulerAngles.z : 0f;
                return Mathf.DeltaAngle(reference, transform.rotation.eulerAngles.z);
            }
        }

        public float velocity
        {
            get
            {
                Rigidbody body = GetComponent<Rigidbody>();
                return body != null ? body.angularVelocity.z * Mathf.Rad2Deg : 0f;
            }
        }

        public JointLimits limits { get; set; }
        public JointMotor motor { get; set; }
        public JointSpring spring { get; set; }
        public bool useLimits { get; set; }
        public bool useMotor { get; set; }
        public bool useSpring { get; set; }
    }

    public class ConfigurableJoint : Joint
    {
        public JointDrive yDrive { get; set; }
        public Vector3 targetPosition { get; set; }
    }

    public struct JointLimits
    {
        public float min { get; set; }
        public float max { get; set; }
    }

    public struct JointMotor
    {
        public float force { get; set; }
        public float targetVelocity { get; set; }
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public struct JointDrive
    {
        public float positionSpring { get; set; }
        public float positionDamper { get; set; }
        public float maximumForce { get; set; }
    }
}

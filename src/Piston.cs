/*
 * Drives a piston through a ConfigurableJoint's y drive, moving its target between a rest length
 * and an extended length when it is used, or when its head collides if that is enabled. Awake sets
 * up the drive and stops the rod from colliding with the head and base, and Update stretches the
 * rod to span them every frame. An extension may schedule a retraction through CoroutineManager,
 * and the isAutoReturning flag blocks all other extend and retract requests until that runs.
 */
using UnityEngine;

public class Piston : MonoBehaviour, IMapElement
{
    public float               targetExtensionLength  = 3f;
    [Header("Extenstion")]
    public float               startExtensionLength = 0;
    public float               extensionForce         = 750f;
    public float               extensionSmooth        = 100f;
    public float               maxForce               = float.MaxValue;
    public float               extensionUseDelay      = 0.5f;

    [Header("Other")]
    public Rigidbody           pistonHead;
    public Rigidbody           pistonBase;
    public ConfigurableJoint   pistonJoint;
    public Collider            pistonHeadCollider;
    public Collider            pistonRodCollider;
    public Collider            pistonBaseCollider;
    public Transform           pistonRodT;
    public Transform           pistonBaseT;
    public Transform           pistonHeadT;

    [Header("Return/Activation")]
    public bool                activateOnCollision       = true;
    public bool                autoReturnAfterExtension   = true;
    public float               autoReturnDelay          = 3f;

    bool                       isAutoReturning;
    float                      lastExtendTime;
    Vector3                    startPistonRodLocalScale;
    bool                       isUsed;

    void Awake()
    {
        // Cached so that Update can keep the rod's y and z scale while it rewrites x.
        startPistonRodLocalScale = pistonRodT.localScale;

        Physics.IgnoreCollision(pistonRodCollider, pistonHeadCollider, true);
        Physics.IgnoreCollision(pistonRodCollider, pistonBaseCollider, true);

        // yDrive is a struct copy, so it must be written back to the joint before the new spring,
        // damper and force cap take effect.
        var pd = pistonJoint.yDrive;
        pd.positionSpring = extensionForce;
        pd.positionDamper = extensionSmooth;
        pd.maximumForce = maxForce;
        pistonJoint.yDrive = pd;

        pistonJoint.targetPosition = new Vector3(0f, startExtensionLength, 0f);
    }

    void Update()
    {
        var scaleDifference = (pistonHeadT.position - pistonBaseT.position).magnitude;
        pistonRodT.localScale = new Vector3(scaleDifference, startPistonRodLocalScale.y, startPistonRodLocalScale.z);
        pistonRodT.position   = pistonBaseT.position;
    }

    public bool IsUsed() => isUsed;
    public void StartUse() {
        isUsed = true;
        ExtendPiston(true);
    }
    public void StopUse() {
        isUsed = false;
        ExtendPiston(false);
    }
    public void   OnPistonHeadCollision()
    {
        if (activateOnCollision) {
            ExtendPiston(true);
        }
    }

    protected void ExtendPiston(bool extend)
    {
        if (isAutoReturning) return;
        if (pistonJoint == null) return;

        if (extend)
        {
            // Rate limit: with extensionUseDelay 0.5 and the last extension at 2.0 s, a request at
            // 2.3 s is dropped and one at 2.6 s goes through.
            if (Time.time > lastExtendTime + extensionUseDelay)
            {
                lastExtendTime = Time.time;
                pistonJoint.targetPosition = new Vector3(0f, targetExtensionLength, 0f);
                
                if (autoReturnAfterExtension) {
                    isAutoReturning = true;
                    SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(() => {
                        // Cleared before retracting, because otherwise the isAutoReturning guard
                        // at the top of ExtendPiston would return early and the piston would stay
                        // extended.
                        isAutoReturning = false;
                        ExtendPiston(false);
                    }, autoReturnDelay);
                }
            }
        }
        else
        {
            pistonJoint.targetPosition = new Vector3(0f, startExtensionLength, 0f);
        }
    }
}

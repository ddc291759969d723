using UnityEngine;

/// <summary>
/// A point the stickman's hands can hold. It listens to its own grabs to know whether it is held,
/// and a soft level restart puts it back where the level started it.
/// </summary>
public class Grab : MonoBehaviour, IGrabListener, ILevelRestartable
{
    public bool grabbed;
    public StickmanPhysicsController.GrabLimb grabLimb;

    TransformState startState;
    Rigidbody body;

    void Awake()
    {
        startState = new TransformState(transform);
        body = GetComponent<Rigidbody>();
    }

    public void OnGrab(StickmanPhysicsController.GrabLimb grabLimb, Rigidbody grabBody)
    {
        grabbed = true;
        this.grabLimb = grabLimb;
    }

    public void OnUngrab(StickmanPhysicsController.GrabLimb grabLimb)
    {
        grabbed = false;
        this.grabLimb = default;
    }

    public void OnLevelRestart()
    {
        grabbed = false;
        grabLimb = default;
        startState.Apply(transform);
        if (body != null)
        {
            body.velocity = default;
            body.angularVelocity = default;
        }
    }
}

using UnityEngine;

/// <summary>
/// A point the stickman's hands can hold. A soft level restart puts it back where the level started it.
/// </summary>
public class Grab : MonoBehaviour, ILevelRestartable
{
    TransformState startState;
    Rigidbody body;

    void Awake()
    {
        startState = new TransformState(transform);
        body = GetComponent<Rigidbody>();
    }

    public void OnLevelRestart()
    {
        startState.Apply(transform);
        if (body != null)
        {
            body.velocity = new Vector3();
            body.angularVelocity = new Vector3();
        }
    }
}

/*
 * Invokes a UnityEvent when an object on a layer in collisionMask starts colliding with this one,
 * either on every such contact or only on the first.
 */
using UnityEngine;

public class ColliderEventSender : MonoBehaviour
{
    public enum ColliderEventType
    {
        reusable = 0,
        single = 1
    }

    public enum ColliderEventProgress
    {
        none = 0,
        used = 1
    }

    public ColliderEventType eventType;
    [HideInInspector]public ColliderEventProgress progress;
    public LayerMask collisionMask;
    public UnityEngine.Events.UnityEvent collisionEvent;

    private void OnCollisionEnter(Collision collision)
    {
        // progress becomes used on every fire, but only the single type checks it.
        if (eventType == ColliderEventType.reusable || (eventType == ColliderEventType.single && progress == ColliderEventProgress.none))
        {
            if (collisionMask == (collisionMask | (1 << collision.gameObject.layer)))
            {
                progress = ColliderEventProgress.used;
                collisionEvent.Invoke();
            } 
        }
    }
}

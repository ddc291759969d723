/*
 * Notified when a limb grabs a rigidbody and when it lets go.
 */
using UnityEngine;

public interface IGrabListener
{
    void OnGrab(StickmanPhysicsController.GrabLimb grabLimb, Rigidbody grabBody);
    void OnUngrab(StickmanPhysicsController.GrabLimb grabLimb);
}

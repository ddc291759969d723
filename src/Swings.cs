/*
 * Keeps a set of swing rigidbodies kinematic until they are activated. On each level restart it
 * freezes them again and restores the poses saved at Start.
 */
using UnityEngine;
using UnityEngine.Events;

public class Swings : MonoBehaviour {
    public Rigidbody[] swingsPieces;
    public UnityEvent onActivateEvent;
    [HideInInspector] public TransformState[] swingsPiecesInfo;

    void Start()
    {
        GameEvents.RegisterEvent(GameEvent.on_restart, LevelReset);
        swingsPiecesInfo = new TransformState[swingsPieces.Length];
        for (int i = 0; i < swingsPieces.Length; i++)
        {
            swingsPiecesInfo[i] = new TransformState(swingsPieces[i].transform);
        }
    }

    /// <summary>
    /// Switching off makes the pieces kinematic again without restoring their poses; only
    /// LevelReset restores them.
    /// </summary>
    public void ActivateSwings(bool activate) {
        for (int i = 0; i < swingsPieces.Length; i++)
        {
            swingsPieces[i].isKinematic = !activate;
            
            if (onActivateEvent != null)
            {
                onActivateEvent.Invoke();
            }
        }
    }

    public void LevelReset()
    {
        for (int i = 0; i < swingsPieces.Length; i++)
        {
            swingsPieces[i].isKinematic = true;
            swingsPiecesInfo[i].Apply(swingsPieces[i].transform);
        }
    }

    public void ActivateCameraViewOnParkourLevel9()
    {
        // Makes the camera follow its current target at size 20, with 2-second transitions in and
        // out and 5 seconds of following.
        CameraFollow.instance.TempFollow(
            new TempFollowSettings
            {
                target = CameraFollow.instance.target,
                delayBeforeFollow = 0,
                inTransitionTime = 2,
                outTransitionTime = 2,
                followTime = 5,
                targetCamSize = 20,
                offset = CameraFollow.instance.followOffset
            });
    }
}

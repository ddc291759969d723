/*
 * Runs a slow-motion jump zone between two transforms along the X axis, watching the player's two
 * lower leg limbs. After on_start_motion it waits for a leg to cross into the zone, then starts
 * slow motion and draws an aim arrow from the spine that input can turn. The slow-motion callback
 * sends the jump along the current aim angle once both legs have been inside and then left the
 * zone, or as soon as jump input forces it. on_restart puts the zone back in its starting state
 * for another attempt.
 */
using System.Collections.Generic;
using UnityEngine;

public class RunZoneTrigger : MonoBehaviour
{
    /// <summary>
    /// States move forward only: none, motion_started, zone_entered, zone_all_detected, then
    /// zone_left. Update does nothing in none or zone_left.
    /// </summary>
    public enum RunZoneState
    {
        none,
        motion_started,
        zone_entered,
        zone_all_detected,
        zone_left,
    }

    public RunZoneState state;

    public Transform zoneStart;
    public Transform zoneEnd;

    [HideInInspector]
    public Transform[] detectionTargets;
    /// <summary>
    /// Per-leg flag set once that leg has been inside the zone. It is not cleared during an
    /// attempt, only rebuilt on reset.
    /// </summary>
    bool[] detectedTargets;

    [HideInInspector]
    public bool forcedSlowmotionStop = false;

    public RunJumpDirectionArrow runJumpDirectionArrow;

    float targetDirectionAngle;
    float currentDirectionAngle;

    float directionAngleSmoothDamp;

    public float minAngle = -30f;
    public float maxAngle = 80f;

    public float angleChangeSpeed = 5f;

    public float directionAngleSmoothTime = 0.3f;

    private void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        GameEvents.RegisterEvent(GameEvent.on_start_motion, OnStartMotion);
        GameEvents.RegisterEvent(GameEvent.on_restart, LevelReset);
        // Needs GameControllerBase.instance and its player to exist before this Awake runs,
        // because the limbs are read here.
        StickmanSkeletonLimb[] limbs = GameControllerBase.instance.stickmanPlayer.physicsAnimationController.animationController.GetSkeletonLimbs();

        List<Transform> detectTargets = new List<Transform>();

        detectTargets.Add(StickmanSkeletonUtils.GetSkeletonLimb(limbs, "rleg3").GetLimbTransform());
        detectTargets.Add(StickmanSkeletonUtils.GetSkeletonLimb(limbs, "lleg3").GetLimbTransform());

        detectionTargets = detectTargets.ToArray();
        detectedTargets = new bool[detectionTargets.Length];

        forcedSlowmotionStop = false;
    }

    /// <summary>
    /// Same setup as Initialize but without registering the event again, so a soft restart does not
    /// add a second handler; the zone and its arrow start over as a fresh one.
    /// </summary>
    public void LevelReset()
    {
        state = RunZoneState.none;
        runJumpDirectionArrow.ActivateArrow(false);
        StickmanSkeletonLimb[] limbs = GameControllerBase.instance.stickmanPlayer.physicsAnimationController.animationController.GetSkeletonLimbs();

        List<Transform> detectTargets = new List<Transform>();

        detectTargets.Add(StickmanSkeletonUtils.GetSkeletonLimb(limbs, "rleg3").GetLimbTransform());
        detectTargets.Add(StickmanSkeletonUtils.GetSkeletonLimb(limbs, "lleg3").GetLimbTransform());

        detectionTargets = detectTargets.ToArray();
        detectedTargets = new bool[detectionTargets.Length];

        forcedSlowmotionStop = false;
    }

    public void GetJumpDirectionRotation(int direction)
    {
        // The minus sign means direction 1 lowers the angle. With angleChangeSpeed 5 and a 0.02
        // second frame, direction 1 subtracts 0.1 degrees, and the result is held within -30 to
        // 80.
        targetDirectionAngle += -angleChangeSpeed * direction * Time.deltaTime;
        targetDirectionAngle = Mathf.Clamp(targetDirectionAngle, minAngle, maxAngle);
    }

    public void GetJumpInput()
    {
        forcedSlowmotionStop = true;
    }

    private void Update()
    {
        if (state == RunZoneState.motion_started)
        {
            // A leg counts as inside only when its x is strictly between zoneStart.x and
            // zoneEnd.x, so zoneStart must lie to the left of zoneEnd.
            if (GetDetectedTargets() >= 1)
            {
                state = RunZoneState.zone_entered;

                // The aim starts at 30 degrees, pointing right and up at about (0.87, 0.5).
                currentDirectionAngle = 30;
                targetDirectionAngle = 30;

                directionAngleSmoothDamp = 0;

                // SlowmotionEventController is passed as the callback that decides when slow
                // motion ends.
                SinglentonMonoBehaviour<SlowmotionManager>.instance.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.1f, 0.2f, 0f, 0.5f, SlowmotionEventController));
            }
        }
        else if (state == RunZoneState.zone_entered)
        {
            // Only legs that have ever been inside are recorded, so one leg leaving does not undo
            // the other's detection.
            for (int i = 0; i < detectedTargets.Length; i++)
            {
                if (!detectedTargets[i])
                {
                    if (detectionTargets[i].position.x > zoneStart.position.x)
                    {
                        if (detectionTargets[i].position.x < zoneEnd.position.x)
                        {
                            detectedTargets[i] = true;
                        }
                    }
                }
            }

            if (IsAllTargetsDetected())
            {
                state = RunZoneState.zone_all_detected;
            }

            DrawArrow();
        }
        else if (state == RunZoneState.zone_all_detected)
        {
            // Because every leg was already seen inside, a count of 0 here means the zone was
            // left, not that it was never entered.
            if (GetDetectedTargets() == 0)
            {
                state = RunZoneState.zone_left;
            }

            DrawArrow();
        }
    }

    private void DrawArrow()
    {
        // The smoothing time is multiplied by deltaTime: 0.3 at 60 fps gives about 0.005 seconds.
        currentDirectionAngle = Mathf.SmoothDamp(currentDirectionAngle, targetDirectionAngle, ref directionAngleSmoothDamp, directionAngleSmoothTime * Time.deltaTime);

        Vector2 arrowSpawnPos = StickmanSkeletonUtils.GetSkeletonLimb(StickmanPlayer.instance.physicsAnimationController.animationController.GetSkeletonLimbs(), "spine0").GetLimbTransform().position;
        // Rotating Vector3.right by the angle around Z gives a unit aim direction in the XY plane.
        Vector2 arrowDirection = Quaternion.Euler(0f, 0f, currentDirectionAngle) * Vector3.right;

        runJumpDirectionArrow.ActivateArrow(true);
        runJumpDirectionArrow.SetArrowPosition(arrowSpawnPos);
        runJumpDirectionArrow.SetArrowDirection(arrowDirection);
    }

    public void OnJumpDirectionChoose(float progress)
    {
        forcedSlowmotionStop = true;
    }

    bool CheckTouchUp()
    {
        if (Input.touchCount > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
            {
                return true;
            }
        }

        return false;
    }

    void SendJumpInput()
    {
        Vector2 arrowSpawnPos = StickmanSkeletonUtils.GetSkeletonLimb(StickmanPlayer.instance.physicsAnimationController.animationController.GetSkeletonLimbs(), "spine0").GetLimbTransform().position;
        Vector2 arrowDirection = Quaternion.Euler(0f, 0f, currentDirectionAngle) * Vector3.right;

        // The jump direction matches the arrow last drawn, and the force is fixed at 1.
        SinglentonMonoBehaviour<InputManager>.instance.TriggerRunJumpInputEvent(new JumpEventParams { jumpDirection = arrowDirection, jumpForce = 1f });
    }

    public bool SlowmotionEventController()
    {
        // Setting zone_left also stops Update from redrawing the arrow after a forced jump, so the
        // arrow hidden here stays hidden.
        if (state == RunZoneState.zone_left || forcedSlowmotionStop)
        {
            runJumpDirectionArrow.ActivateArrow(false);
            SendJumpInput();
            state = RunZoneState.zone_left;
            return true;
        }

        return false;
    }

    bool IsAllTargetsDetected()
    {
        bool detectedAll = true;

        // An empty array counts as all detected.
        for (int i = 0; i < detectedTargets.Length; i++)
        {
            if (!detectedTargets[i])
            {
                detectedAll = false;
                break;
            }
        }

        return detectedAll;
    }

    int GetDetectedTargets()
    {
        int count = 0;

        for (int i = 0; i < detectionTargets.Length; i++)
        {
            if (detectionTargets[i].position.x > zoneStart.position.x)
            {
                if (detectionTargets[i].position.x < zoneEnd.position.x)
                {
                    count += 1;
                }
            }
        }

        return count;
    }

    void OnStartMotion()
    {
        state = RunZoneState.motion_started;
    }

    /// <summary>
    /// Editor-only markers: green at the zone start, red at the end, joined by a white line.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(zoneStart.position, 0.3f);

        Gizmos.color = Color.white;
        Gizmos.DrawLine(zoneStart.position, zoneEnd.position);

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(zoneEnd.position, 0.3f);
    }
}

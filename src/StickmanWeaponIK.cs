/*
 * Aims an enemy stickman's weapon at the player's visible limbs and places its IK anchors.
 * InitializeWeapon spawns the weapon prefab, selects the pose named after the weapon and records
 * the target player. It must run before UpdateIK, which dereferences those references. UpdateIK,
 * called from elsewhere, periodically raycasts toward every player limb, picks the
 * highest-priority visible one as the IK target, rotates the anchor holder toward it and applies
 * the current pose to each anchor. The debug sphere map filled during target resolution is read by
 * OnDrawGizmos.
 */
using System.Collections.Generic;
using UnityEngine;
using BraneNor.WeaponIK;

public class StickmanWeaponIK : MonoBehaviour
{
    public WeaponIKTarget currentIKTarget;
    public StickmanAnimationController animationController;

    public List<IKAnchor> anchors;
    public List<IKAnchorsPose> poses;

    /// <summary>
    /// Seconds between target re-resolutions; with the default 1, raycasting happens at most once
    /// per second even if UpdateIK runs every frame.
    /// </summary>
    public float targetResolveDelay = 1;

    public Transform anchorsHolder;
    public Transform directionStartPoint;
    public int currentEditorPoseID;

    public bool doUpdateIK;

    [Header("WeaponPrefabs")]
    public int weaponPrefabID;

    public WeaponUnit[] weaponUnits;
    public EnemyWeapon currentWeapon;

    public StickmanPlayer targetPlayer;

    public LayerMask shotBlockMask;

    private float lastTargetResolutionTime;

    /// <summary>
    /// Returns the unit vector from directionStartPoint to the target, or a vector of negative
    /// infinities as a sentinel when there is no target.
    /// </summary>
    public Vector3 GetTargetDirection()
    {
        if (currentIKTarget.target != null)
        {
            return (currentIKTarget.target.position - directionStartPoint.position).normalized;
        }
        return Vector3.one * float.NegativeInfinity;
    }

    public EnemyWeapon InitializeWeapon(StickmanEnemyWeaponType weaponType, EnemyWeaponCustomSettings customSettings = null)
    {
        // The enum value's name must match a weaponUnits entry, because GetWeaponID returns -1 on
        // a miss and that index is used directly.
        var weaponID = GetWeaponID(weaponType.ToString());
        SetPose(weaponUnits[weaponID].weaponName);
        weaponPrefabID = weaponID;
        var weapon = Instantiate(weaponUnits[weaponID].weaponPrefab, animationController.animationPhysicsController.transform);
        currentWeapon = weapon.GetComponent<EnemyWeapon>();
        currentWeapon.weaponIK = this;
        currentWeapon.EmployWeaponSpawnSettings(this.anchorsHolder, animationController.animationPhysicsController.physicsController);
        // The weapon's follow rotation becomes a Z-axis offset that UpdateIK applies to the aiming
        // axis.
        currentIKTarget.rotationOffset = new Vector3(0f, 0f, currentWeapon.weaponIKFollowRotation);
        targetPlayer = GameControllerBase.instance.stickmanPlayer;
        if (customSettings != null)
        {
            // Custom settings are applied after the spawn settings.
            currentWeapon.EmployCustomWeaponSettings(customSettings);
        }
        return currentWeapon;
    }

    /// <summary>
    /// The first matching pose wins; if no name matches, the previous pose index is kept.
    /// </summary>
    public void SetPose(string poseName)
    {
        for (int i = 0; i < poses.Count; i++)
        {
            if (poses[i].poseName == poseName)
            {
                currentEditorPoseID = i;
                return;
            }
        }
    }

    public int GetWeaponID(string weaponName)
    {
        for (int i = 0; i < weaponUnits.Length; i++)
        {
            if (weaponUnits[i].weaponName == weaponName)
            {
                return i;
            }
        }
        return -1;
    }

    private void ResolveTargetTransform()
    {
        if (Time.time < lastTargetResolutionTime + targetResolveDelay)
        {
            return;
        }
        lastTargetResolutionTime = Time.time;

        // Rebuilt on each resolution so gizmos show only the latest candidates.
        debugSpheres = new Dictionary<Transform, Color>();

        var physicsController = targetPlayer.physicsAnimationController.physicsController;
        var foundLimbs = new List<StickmanPhysicsLimb>();
        for (int i = 0; i < physicsController.physicsLimbs.Length; i++)
        {
            var limb = physicsController.physicsLimbs[i];
            var limbTransform = limb.GetLimbTransform();
            var ray = new Ray(anchorsHolder.position, (limbTransform.position - anchorsHolder.position).normalized);
            // A limb counts as visible only when the first collider hit on shotBlockMask within
            // the weapon's range is the limb itself; anything nearer blocks it.
            var isTargetInSight = Physics.Raycast(ray, out RaycastHit hit, currentWeapon.maxShootRadius, shotBlockMask);
            if (isTargetInSight)
            {
                if (hit.collider.gameObject.transform == limbTransform)
                {
                    foundLimbs.Add(physicsController.physicsLimbs[i]);
                }
            }
        }
        {
            var maxLimbColor = Color.white;
            var minLimbColor = Color.black;

            var foundLimbPriorities = new int[foundLimbs.Count];
            var maxPriority = int.MinValue;
            StickmanPhysicsLimb targetLimb = null;
            for (int i = 0; i < foundLimbs.Count; i++)
            {
                var limb = foundLimbs[i];
                var limbName = limb.GetLimbName();
                var limbPriority = StickmanSkeletonUtils.limbsWeaponIKPriority[limbName];
                foundLimbPriorities[i] = limbPriority;
                // Strict comparison keeps the earlier limb when priorities tie.
                if (limbPriority > maxPriority)
                {
                    maxPriority = limbPriority;
                    targetLimb = limb;
                }
            }
            var minPriority = Mathf.Min(foundLimbPriorities);
            // The target is only assigned inside this loop, so when no limb is visible the
            // previous target stays.
            for (int i = 0; i < foundLimbs.Count; i++)
            {
                if (foundLimbs[i] == targetLimb)
                {
                    debugSpheres.Add(foundLimbs[i].GetLimbTransform(), Color.yellow);
                    currentIKTarget.target = foundLimbs[i].GetLimbTransform();
                    continue;
                }
                // Non-target limbs are shaded by priority; with priorities 2, 5 and 8, limb 8 is
                // yellow, while 2 gives t = 2/6 ≈ 0.33 (light grey) and 5 gives t ≈ 0.83 (dark
                // grey).
                debugSpheres.Add(foundLimbs[i].GetLimbTransform(), Color.Lerp(maxLimbColor, minLimbColor, (float)foundLimbPriorities[i] / (maxPriority - minPriority)));
            }
        }
        
    }
    
    public void UpdateIK()
    {
        if (!doUpdateIK)
        {
            return;
        }
        // Outside play mode this check is skipped, so the IK can be previewed in the editor.
        if (Application.isPlaying && GameControllerBase.instance.GetGameState() != GameState.gameplay)
        {
            return;
        }
        ResolveTargetTransform();

        if (currentIKTarget.target != null)
        {
            var direction = (currentIKTarget.target.position - directionStartPoint.position).normalized;
            var rot = Quaternion.Euler(currentIKTarget.rotationOffset) * directionStartPoint.right;
            // Turns the holder so the offset-rotated right axis of directionStartPoint points
            // along the aim direction.
            anchorsHolder.localRotation = Quaternion.FromToRotation(rot, direction);
            var currentPose = poses[currentEditorPoseID];
            for (int i = 0; i < anchors.Count; i++)
            {
                var anchorTransform = anchors[i].transform;
                // Anchors and pose configurations are matched by index, so the configuration list
                // needs at least anchors.Count entries.
                anchorTransform.localPosition = currentPose.configuration[i].localPosition;
                anchorTransform.localRotation = currentPose.configuration[i].localRotation;
                // The solver is enabled and run only after the anchor transform has been placed
                // for this pose.
                currentPose.configuration[i].anchor.ikLimb2D.enabled = true;
                currentPose.configuration[i].anchor.ikLimb2D.UpdateIK();
            }
        }
    }

    Dictionary<Transform, Color> debugSpheres;
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        if (debugSpheres != null && debugSpheres.Count > 0)
        {
            foreach(var pair in debugSpheres)
            {
                Gizmos.color = pair.Value;
                // Each candidate limb is drawn as a sphere of radius 0.15 in its assigned colour.
                Gizmos.DrawSphere(pair.Key.position, 0.15f);
            }
        }
    }
}

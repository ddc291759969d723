/*
 * Moves an orthographic camera toward a target every frame with smoothing and optional axis locks.
 * It can also hand control to a temporary follow that zooms onto another transform, holds, then
 * eases back to the main target and the original size. Update and the tempFollow coroutine both
 * write tr.position. Update stands aside while temporaryFollowCoroutine is set, and TempFollow
 * refuses to start while it is set, so only one temporary follow runs at a time. A separate
 * parallax part spawns sprite items per layer and shifts them against camera movement.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// One parallax layer: itemsCount and motion come from the inspector, while layer and items are
/// filled in by GenerateParalax.
/// </summary>
[Serializable]
public class ParalaxLayer
{
	[HideInInspector]public int layer;
	/// <summary>
	/// Fraction of the camera's movement that UpdateParalax applies to this layer's items in the
	/// opposite direction; 0 leaves them fixed in world space.
	/// </summary>
	public float motion;
	[HideInInspector]public List<Transform> items;
	public int itemsCount;
}

/// <summary>
/// Parameters for one temporary follow. The delay and the three times are seconds of scaled time,
/// because tempFollow advances with Time.deltaTime and WaitForSeconds, so a slowdown stretches them
/// in real time.
/// </summary>
[Serializable]
public class TempFollowSettings
{
	public float	delayBeforeFollow;
	public Transform	target;
	public float	targetCamSize;
	/// <summary>
	/// Added to the target position during the in and hold phases only; the out phase uses
	/// followOffset instead.
	/// </summary>
	public Vector3  offset;
	public float	inTransitionTime;
	public float	followTime;
    public float    outTransitionTime;
}

public class CameraFollow : MonoBehaviour
{
    public static CameraFollow instance;
#region Input
	private Transform _target;
	public Transform target
	{
		get
		{
			return _target;
		}
		set
		{
			_target = value;
			// While a temporary follow is running, the new target is also written into its
			// settings, so its in and hold phases switch to it at once.
			if(!TempCoroutineStoped())
			{
				currentRunningSettings.target = _target;
			}
		}
	}
#endregion

	public Vector3 followOffset;
	public float followSpeed = 7f;
	public bool lockX;
	public bool lockY;	
	/// <summary>
	/// Every temporary follow zooms from this size and snaps back to it at the end.
	/// </summary>
	[HideInInspector]public float startCamSize;	
	[HideInInspector]public TempFollowSettings currentRunningSettings;
	public Vector3 targetPosition;

	/// <summary>
	/// Set while tempFollow runs and cleared as its last step; Update and TempCoroutineStoped read
	/// it.
	/// </summary>
	private Coroutine temporaryFollowCoroutine = null;
	public Camera cam;
	public AnimationCurve tempFollowCurve;
	private Transform tr;
    [Header("Paralax")]
	public Transform paralaxItemPrefab;
	public Transform paralaxItemsHolder;
	public ParalaxLayer[] paralaxLayers;
	public Gradient paralaxItemsGradient;
	public AnimationCurve paralaxItemsSizeCurve;
	/// <summary>
	/// x and y bound the random local X, and z and w bound the random local Y, of generated
	/// parallax items.
	/// </summary>
	public Vector4 minMaxLocalXYPosition;
	public Vector2 offset;
	/// <summary>
	/// Locked axes and the camera's z are always taken from this position captured in Awake.
	/// </summary>
	private Vector3 startCamPosition;
	private Vector2 lastPosition;

    public List<TempFollowSettings> defaultTempFollows;

    private void Awake()
    {
        instance = this;
		tr = transform;
		startCamSize = GetComponent<Camera>().orthographicSize;
		startCamPosition = tr.position;
	}

    private void AddDefaultTempCameraFollow()
    {
        defaultTempFollows.Insert(0, new TempFollowSettings()
        {
            delayBeforeFollow = 0,
            target = null,
            targetCamSize = 10,
            offset = new Vector3(5.73f, 0, 0),
            inTransitionTime = 1.5f,
            followTime = 2f,
            outTransitionTime = 1f
        });
    }
	
	public void SetCameraTarget(Transform _t)
	{
		target = _t;
	}

    public void OnStartRunning()
    {
        StartCoroutine(runAllDefaultTempFollows());
    }
	
	/// <summary>
	/// Plays the default temporary follows one after another, each aimed at the current main
	/// target. WaitUntil blocks until tempFollow clears its coroutine field. If another follow is
	/// already running when an entry is due, TempFollow drops it and that entry is skipped.
	/// </summary>
	private System.Collections.IEnumerator runAllDefaultTempFollows()
    {		
		for (int i = 0; i < defaultTempFollows.Count; i++)
        {
            defaultTempFollows[i].target = target;
			TempFollow(defaultTempFollows[i]);
			yield return new WaitUntil(TempCoroutineStoped);
		}
	}	

    public void TempFollowEnemyDeath(StickmanEnemy enemy)
    {
        // Reacts only when the enemy's spine1 limb is closer than 20 units to the player's spine1
        // limb; farther deaths get no slowdown or zoom.
        if (Vector3.Distance(StickmanSkeletonUtils.GetPhysicsLimb(enemy.physicsAnimation.physicsController.physicsLimbs, "spine1").GetLimbTransform().position, 
        StickmanSkeletonUtils.GetPhysicsLimb(GameControllerBase.instance.stickmanPlayer.physicsAnimationController.physicsController.physicsLimbs, "spine1").GetLimbTransform().position) < 20)
        {
            // Slows time to 0.1 over 0.2 s, holds 0.6 s and restores over 0.4 s, all in real time;
            // if a slowdown is already running, SlowmotionManager only logs and keeps it.
            SlowmotionManager.instance.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.1f, 0.2f, 0.6f, 0.4f));
            // Zooms to size 4 on the enemy's spine in 0.2 s, holds 0.2 s and returns in 0.5 s of
            // scaled time; dropped if another temporary follow is running.
            instance.TempFollow(new TempFollowSettings()
            {
                targetCamSize = 4f,
                target = StickmanSkeletonUtils.GetPhysicsLimb(enemy.physicsAnimation.physicsController.physicsLimbs, "spine1").GetLimbTransform(),
                inTransitionTime = 0.2f,
                outTransitionTime = 0.5f,
                followTime = 0.2f,
                offset = new Vector3(0, 0, 0)
            });
        }
    }

    public void TempFollowPlayerDeath(StickmanPlayer player)
    {
        // Same slowdown and zoom as an enemy death, but without the distance check.
        SlowmotionManager.instance.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.1f, 0.2f, 0.6f, 0.4f));
        instance.TempFollow(new TempFollowSettings()
        {
            targetCamSize = 4f,
            target = StickmanSkeletonUtils.GetPhysicsLimb(player.physicsAnimationController.physicsController.physicsLimbs, "spine1").GetLimbTransform(),
            inTransitionTime = 0.2f,
            outTransitionTime = 0.5f,
            followTime = 0.2f,
            offset = new Vector3(0, 0, 0)
        });
    }

	public bool TempCoroutineStoped()
	{
		return temporaryFollowCoroutine == null;
	}
	
	/// <summary>
	/// Creates itemsCount sprite items per layer under paralaxItemsHolder. Scale and color are
	/// sampled at i / layer count, so with 4 layers the samples are 0, 0.25, 0.5 and 0.75 and never
	/// reach 1.
	/// </summary>
	private void GenerateParalax()
	{
		Transform paralaxItem;
		Vector3 paralaxItemPosition;
		
		for(int i = 0; i < paralaxLayers.Length; i++)
		{
			paralaxLayers[i].layer = i;
			paralaxLayers[i].items = new List<Transform>();
			for(int j = 0; j < paralaxLayers[i].itemsCount; j++)
			{
				float layerPercent = ((float)i / (float)paralaxLayers.Length);
				paralaxItem = Instantiate(paralaxItemPrefab);
				paralaxItem.SetParent(paralaxItemsHolder);
				paralaxItem.localScale *= paralaxItemsSizeCurve.Evaluate(layerPercent);
				// x comes from the x..y range and y from the z..w range, both shifted by offset,
				// at local z 100.
				paralaxItem.localPosition = new Vector3(UnityEngine.Random.Range(minMaxLocalXYPosition.x, minMaxLocalXYPosition.y) + offset.x, UnityEngine.Random.Range(minMaxLocalXYPosition.z, minMaxLocalXYPosition.w) + offset.y, 100);
				// The prefab must carry a SpriteRenderer.
				paralaxItem.GetComponent<SpriteRenderer>().color = paralaxItemsGradient.Evaluate(layerPercent);
				paralaxLayers[i].items.Add(paralaxItem);
			}
		}
	}

    /// <summary>
    /// A call made while a follow is running is dropped, not queued.
    /// </summary>
    public void TempFollow(TempFollowSettings settings)
    {

        if (temporaryFollowCoroutine == null)
        {
            temporaryFollowCoroutine = StartCoroutine(tempFollow(settings));
        }
    }
	
	private System.Collections.IEnumerator tempFollow(TempFollowSettings settings)
    {
		// Kept in a field so the target setter can retarget the running follow.
		currentRunningSettings = settings;
        float t = 0;
        // t runs from 0 past 1 at speed 1/duration. With inTransitionTime 0.2 and a 60 fps frame
        // of about 0.0167 s, t grows by about 0.083 per frame, so the phase lasts about 12 frames.
        float speed = 1f/currentRunningSettings.inTransitionTime;
        Vector3 startPosition = tr.position;
        Vector3 _startPosition = startPosition;

		yield return new WaitForSeconds(currentRunningSettings.delayBeforeFollow);
		Vector3 targetPosition;
		while (t <= 1)
        {
			t += Time.deltaTime * speed;
            // Recomputed each frame, so the zoom tracks a moving target while easing from the
            // fixed start position by the curve value.
            targetPosition = new Vector3(currentRunningSettings.target.position.x, currentRunningSettings.target.position.y, tr.position.z) + currentRunningSettings.offset;
            targetPosition = new Vector3(lockX ? startCamPosition.x : targetPosition.x, lockY ? startCamPosition.y : targetPosition.y, startCamPosition.z);
			
			tr.position = Vector3.Lerp(startPosition, targetPosition, tempFollowCurve.Evaluate(t));			
			// The size eases from startCamSize, not the current size, using the same curve sample
			// as the position.
			Camera.main.orthographicSize = Mathf.Lerp(startCamSize, currentRunningSettings.targetCamSize, tempFollowCurve.Evaluate(t));
            
		    yield return null;
		}
	
		t = 0;
		speed = 1f/currentRunningSettings.followTime;
		while (t <= 1)
		{	
			t += Time.deltaTime * speed;
            targetPosition = new Vector3(currentRunningSettings.target.position.x, currentRunningSettings.target.position.y, tr.position.z) + currentRunningSettings.offset;
            targetPosition = new Vector3(lockX ? startCamPosition.x : targetPosition.x, lockY ? startCamPosition.y : targetPosition.y, startCamPosition.z);
			
			// Exponential smoothing: each frame covers deltaTime × followSpeed of the remaining
			// gap, about 0.0167 × 7 ≈ 12% at 60 fps. The size stays where the in phase left it.
			tr.position = Vector3.Lerp(tr.position, targetPosition, Time.deltaTime * followSpeed);			
						
            yield return null;
        }
	
		t = 0;
		speed = 1f/currentRunningSettings.outTransitionTime;
		startPosition = tr.position;
		while (t <= 1)
        {	
			t += Time.deltaTime * speed;
            // Heads back toward the main target plus followOffset, the same goal Update uses, so
            // target must be set here.
            targetPosition = new Vector3(target.position.x, target.position.y, tr.position.z) + this.followOffset;
            targetPosition = new Vector3(lockX ? startCamPosition.x : targetPosition.x, lockY ? startCamPosition.y : targetPosition.y, startCamPosition.z);
			
			tr.position = Vector3.Lerp(tr.position, targetPosition, Time.deltaTime * followSpeed);			
			Camera.main.orthographicSize = Mathf.Lerp(currentRunningSettings.targetCamSize, startCamSize, tempFollowCurve.Evaluate(t));
			
            yield return null;
        }
		// Sets the size exactly, because the last curve sample is taken at a t slightly past 1.
		Camera.main.orthographicSize = startCamSize;
		// Clearing the field last hands the camera back to Update and lets the next TempFollow
		// start.
		temporaryFollowCoroutine = null;
	}
	
	private void Update()
	{
        // Does nothing without a target or while a temporary follow owns the camera position.
        if (!target  || temporaryFollowCoroutine != null) return;
        targetPosition = new Vector3(target.position.x, target.position.y, tr.position.z) + followOffset;
        targetPosition = new Vector3(lockX ? startCamPosition.x : targetPosition.x, lockY ? startCamPosition.y : targetPosition.y, startCamPosition.z);
        tr.position = Vector3.Lerp(tr.position, targetPosition, Time.deltaTime * followSpeed);		
	}
	
	private void UpdateParalax()
	{
		for(int i = 0; i < paralaxLayers.Length; i++)
		{
			for(int j = 0; j < paralaxLayers[i].items.Count; j++)
			{
				// Moves each item against the camera's XY movement since the last call, scaled by
				// motion. For example, a camera move of +2 on x with motion 0.5 shifts the item by
				// -1. lastPosition starts at zero, so the first call measures from the origin.
				paralaxLayers[i].items[j].position += (Vector3) (lastPosition - (Vector2) tr.position) * paralaxLayers[i].motion;
			}
		}
		lastPosition = tr.position;
	}
}

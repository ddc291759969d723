/*
 * Pushes rigidbodies inside a box zone along the object's local right axis on each physics step,
 * while a looping coroutine lights a row of arrow sprites one after another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpeedUp : MonoBehaviour
{
    [Header("Configuration")]
    public float       force;
    public ForceMode   forceMode = ForceMode.Acceleration;
    public LayerMask   forceMask;
    public BoxCollider zoneCollider;
    public SpriteRenderer[] arrows;
    public Transform   arrowPrefab;
    public Transform   arrowsHolder;
    [Header("Construction")]
    public int arrowsCount = 4;
    public float arrowsSpacing = 0.75f;
    public float       animationSpeed = 0.2f;
    public float       animationRepeatDelay = 1f;
    [Header("Animation")] 
    public Color       arrowColor1;
    public Color       arrowColor2;

    Coroutine animationCoroutine;
    Transform _t;
    HashSet<Rigidbody> pushedBodies = new HashSet<Rigidbody>();

    public Vector3     forceDirection => _t.right;
    
    void Start() {
        _t = transform;
        animationCoroutine = StartCoroutine(arrowsAnimation());
    }

    /// <summary>
    /// Each pass highlights the arrows in order and resets the previous one. It then waits
    /// animationRepeatDelay and starts a fresh coroutine for the next pass. On the first step the
    /// clamped index -1 becomes 0, so arrow 0 is reset and then highlighted.
    /// </summary>
    IEnumerator arrowsAnimation () {
        var currentActiveArrow = 0;
        for (var i = 0; i < arrowsCount; i++) {
            arrows[Mathf.Clamp(currentActiveArrow-1, 0, arrowsCount)].color = arrowColor1;
            arrows[Mathf.Clamp(currentActiveArrow, 0, arrowsCount)].color = arrowColor2;
            currentActiveArrow++;
            yield return new WaitForSeconds(animationSpeed);
        }
        arrows[arrowsCount-1].color = arrowColor1;
        yield return new WaitForSeconds(animationRepeatDelay);
        StartCoroutine(arrowsAnimation());
    }

    void FixedUpdate()
    {
        // Half-extents are half the zone transform's localScale, so a zone scaled 4 x 2 x 2 tests
        // a box reaching 2 x 1 x 1 either side of its position.
        var colliders = Physics.OverlapBox(zoneCollider.transform.position, zoneCollider.transform.localScale * 0.5f, zoneCollider.transform.rotation, forceMask);
        pushedBodies.Clear();
        for (int i = 0; i < colliders.Length; i++) {
            var rb = colliders[i].GetComponent<Rigidbody>();
            // A rigidbody with several colliders in the zone is pushed once per step.
            if (rb != null && pushedBodies.Add(rb)) {
                rb.AddForce(forceDirection * force, forceMode);
            }
        }
    }
}

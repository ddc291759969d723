/*
 * Moves a grabbable body along a chain of anchor points that are the children of a holder
 * transform. Rebuild reads those children into the anchors list and aims each anchor at the next
 * one. It then places the grab and walker on the first segment and spawns one stretched connection
 * object per segment. At a throttled rate, ZiplineUpdate measures the walker's distance to the
 * current segment's anchors. When the walker newly enters the zone around the far anchor,
 * SwitchToNextAnchor reattaches the walker's joints there and turns its velocity along the next
 * segment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BraneNor.Map
{

    public class Zipline : MonoBehaviour, IGrabListener, ILevelRestartable
    {
        [Header("Setup")]
        public List<ZiplineAnchor> anchors;
        /// <summary>
        /// Its children, in order, define the anchor sequence that Rebuild reads.
        /// </summary>
        public Transform anchorsHolder;
        /// <summary>
        /// Parent of the spawned segment objects; ClearExistingConnections destroys all of its
        /// children on every Rebuild.
        /// </summary>
        public Transform connectionsHolder;
        public Rigidbody ziplineWalker;
        /// <summary>
        /// Transform whose position ZiplineUpdate compares with the anchors; Rebuild places it 1.5
        /// units along the first segment.
        /// </summary>
        public Transform ziplineWalkerT;
        public Rigidbody ziplineGrab;
        public Transform connectionPrefab;
        /// <summary>
        /// When true, Rebuild leaves the grab body kinematic until OnGrab turns its physics on.
        /// </summary>
        public bool activateOnGrab;

        [Header("Configuration")]
        public bool restartZipline = true;
        /// <summary>
        /// Degrees about Z applied on top of the first segment's direction when Rebuild orients the
        /// grab body.
        /// </summary>
        public float ziplineGrabRebuildRotationOffset = 270;
        /// <summary>
        /// World units; squared before it is compared with squared distances, so .05 becomes .0025.
        /// </summary>
        public float ziplineSwitchDstThreshold = .05f;
        /// <summary>
        /// Seconds of scaled game time between ZiplineUpdate runs.
        /// </summary>
        public float updateRate = .1f;

        private float lastUpdateTime;

        [Header("Runtime")]
        [SerializeField] private int currentWalkerConnection;
        /// <summary>
        /// -1 when the walker got closer to the segment's end anchor since the previous update,
        /// otherwise 1.
        /// </summary>
        [SerializeField] private int walkerMotionDirection = 1;
        float lastWalkerSqrDistance;

        /// <summary>
        /// Whether the walker was inside a switch zone on the previous update; switching fires only
        /// on the change from outside to inside, so a walker resting on an anchor does not keep
        /// advancing.
        /// </summary>
        private bool leftSwitchZone;

        /// <summary>
        /// Joint that Rebuild connects to the first anchor's rigidbody.
        /// </summary>
        public ConfigurableJoint walker;

        public Transform ziplineWalkerPrefab;

        private void Awake()
        {
            // Stops the grab body from colliding with the anchor colliders listed at load, so it
            // can pass through the anchors.
            var grabCollider = ziplineGrab.GetComponent<Collider>();
            for (int i = 0; i < anchors.Count; i++)
            {
                Physics.IgnoreCollision(grabCollider, anchors[i].col);
            }
        }

        void Update()
        {
            // Runs ZiplineUpdate at most once per updateRate; with .1 that is about ten times a
            // second, whatever the frame rate.
            if (Time.time > lastUpdateTime + updateRate)
            {
                ZiplineUpdate();
                lastUpdateTime = Time.time;
            }
        }

        public void OnLevelRestart()
        {
            if (restartZipline)
            {
                // Resetting the index before Rebuild puts the walker back on the first segment;
                // the grab body's leftover motion is then cleared.
                currentWalkerConnection = 0;
                Rebuild();
                ziplineGrab.velocity = new Vector3(0, 0, 0);
                ziplineGrab.angularVelocity = new Vector3(0, 0, 0);
            }
        }

        void ZiplineUpdate()
        {
            // There is no further anchor to index once the walker is on the last one; with 4
            // anchors, updates stop at index 3.
            if (currentWalkerConnection >= anchors.Count - 1) return;

            var curDistToTargetAnchor = (ziplineWalkerT.position - anchors[currentWalkerConnection + 1].t.position).sqrMagnitude;

            walkerMotionDirection = (lastWalkerSqrDistance > curDistToTargetAnchor ? -1 : 1);

            var curLeftSwitchZone = false;
            // Being near the start anchor counts as inside a zone but never switches.
            if ((ziplineWalkerT.position - anchors[currentWalkerConnection].t.position).sqrMagnitude < ziplineSwitchDstThreshold*ziplineSwitchDstThreshold)
            {
                curLeftSwitchZone = true;
            }
            else if ((ziplineWalkerT.position - anchors[currentWalkerConnection + 1].t.position).sqrMagnitude < ziplineSwitchDstThreshold*ziplineSwitchDstThreshold)
            {
                curLeftSwitchZone = true;
                if (currentWalkerConnection < anchors.Count-1)
                {
                    // Only the outside-to-inside change switches. With a threshold of .05, the
                    // walker must come within .05 units of the end anchor after an update in which
                    // it was farther than that from both anchors.
                    if (leftSwitchZone != curLeftSwitchZone)
                    {
                        SwitchToNextAnchor();
                    }
                }
            }

            leftSwitchZone = curLeftSwitchZone;
            // Kept for the direction comparison on the next update.
            lastWalkerSqrDistance = curDistToTargetAnchor;
        }

        public void OnUngrab(StickmanPhysicsController.GrabLimb grabLimb)
        {
        }

        /// <summary>
        /// Makes the walker and grab dynamic so physics carries them along the line; Rebuild makes
        /// them kinematic again.
        /// </summary>
        public void OnGrab(StickmanPhysicsController.GrabLimb grabLimb, Rigidbody rb)
        {
            ziplineWalker.isKinematic = false;
            ziplineGrab.isKinematic = false;
        }

        void SwitchToNextAnchor()
        {
            // The reached anchor becomes the start of the new segment.
            currentWalkerConnection++;
            
            // The joints are reconnected while the reached anchor still faces along the finished
            // segment; the anchor is turned to face the next segment afterwards.
            anchors[currentWalkerConnection].t.rotation = anchors[currentWalkerConnection - 1].nextAnchorRotation;

            var joints = ziplineWalker.GetComponents<ConfigurableJoint>();
            foreach (var j in joints)
            {
                j.connectedBody = anchors[currentWalkerConnection].rb;
            }
            
            anchors[currentWalkerConnection].t.rotation = anchors[currentWalkerConnection].nextAnchorRotation;
            ziplineWalker.position = anchors[currentWalkerConnection].t.position;
            // Keeps the speed but replaces the direction with the next segment's: +X turned by the
            // anchor's segment rotation points at the following anchor.
            ziplineWalker.velocity = ziplineWalker.velocity.magnitude * (anchors[currentWalkerConnection].nextAnchorRotation * Vector3.right).normalized;

            // Revert collision
            var reachedAnchor = anchors[currentWalkerConnection];
            // Turns the reached anchor's collider back on half a second later; Rebuild disables
            // the colliders of the inner anchors.
            CoroutineManager.instance.RunAction(() =>
            {
                reachedAnchor.col.enabled = true;
            }, .5f);
        }

        /// <summary>
        /// Steps the index back by one and reattaches the joints to the anchor at the new index +
        /// 1. It snaps the walker there and points its velocity against that anchor's segment
        /// direction.
        /// </summary>
        void SwitchToPreviousAnchor()
        {
            currentWalkerConnection--;
            
            anchors[currentWalkerConnection + 1].t.rotation = anchors[currentWalkerConnection].nextAnchorRotation;

            var joints = ziplineWalker.GetComponents<ConfigurableJoint>();
            foreach (var j in joints)
            {
                j.connectedBody = anchors[currentWalkerConnection + 1].rb;
            }

            anchors[currentWalkerConnection + 1].t.rotation = anchors[currentWalkerConnection].nextAnchorRotation;
            ziplineWalker.position = anchors[currentWalkerConnection + 1].t.position;
            ziplineWalker.MoveRotation(anchors[currentWalkerConnection].t.rotation);
            ziplineWalker.velocity = ziplineWalker.velocity.magnitude * (anchors[currentWalkerConnection + 1].nextAnchorRotation * -Vector3.right).normalized;
        }

        public void Rebuild()
        {
            // Rebuilds all anchor state from anchorsHolder's children. At least two children are
            // needed, because anchors[1] places the grab and walker.
            anchors = new List<ZiplineAnchor>();

            for (int i = 0; i < anchorsHolder.childCount; i++)
            {
                var za = new ZiplineAnchor();
                za.t = anchorsHolder.GetChild(i);
                za.isLast = i >= anchorsHolder.childCount - 1;
                za.localPosition = za.t.position - anchorsHolder.position;
                za.rb = za.t.GetComponent<Rigidbody>();
                za.col = za.t.GetComponent<Collider>();

                if (!za.isLast)
                {
                    // Rotation that turns +X toward the next anchor; a next anchor straight above
                    // gives a 90-degree turn about Z.
                    za.nextAnchorRotation = Quaternion.FromToRotation(new Vector3(1, 0, 0), (anchorsHolder.GetChild(i + 1).position - za.t.position).normalized);
                    za.t.rotation = za.nextAnchorRotation;
                }

                anchors.Add(za);
            }

            for (int i = 0; i < anchors.Count; i++)
            {
                // The links follow list order and are null at both ends.
                anchors[i].next = i < anchors.Count - 1 ? anchors[i + 1] : null;
                anchors[i].previous = i > 0 ? anchors[i - 1] : null;
            }
            
            // The grab sits 1.5 units from the first anchor along the first segment; the walker
            // transform gets the same point below.
            ziplineGrab.transform.position = anchors[0].t.position + 1.5f *(anchors[1].t.position - anchors[0].t.position).normalized;

            // The Z offset is applied after the segment rotation, so with 270 and a level segment
            // the grab ends up turned 270 degrees about Z.
            ziplineGrab.transform.rotation = Quaternion.Euler(0, 0, ziplineGrabRebuildRotationOffset) * anchors[0].nextAnchorRotation;
            ziplineWalker.transform.rotation = anchors[0].nextAnchorRotation;
            ziplineWalkerT.rotation = anchors[0].nextAnchorRotation;
            ziplineWalkerT.position = anchors[0].t.position + 1.5f * (anchors[1].t.position - anchors[0].t.position).normalized;

            ClearExistingConnections();
            // One connection per segment: placed at the segment start, turned toward the next
            // anchor, with its local X scale set to the segment length, so anchors 3 units apart
            // give an X scale of 3.
            for (int i = 0; i < anchors.Count - 1; i++)
            {
                // Connecting point
                var cntPoint = GameObject.Instantiate<Transform>(connectionPrefab, anchors[i].t.position, anchors[i].nextAnchorRotation, connectionsHolder);
                var ls = cntPoint.localScale;
                ls.x = Vector3.Distance(anchors[i].t.position, anchors[i+1].t.position);
                cntPoint.localScale = ls;

                // Inner anchors start with their colliders off and the first anchor with its
                // collider on; SwitchToNextAnchor turns each inner collider on again after it is
                // reached.
                if (i < anchors.Count - 1 && i > 0)
                {
                    anchors[i].col.enabled = false;
                }
                else
                {
                    anchors[i].col.enabled = true;
                }
            }

            // The loop stops before the last anchor, so its collider is enabled here.
            anchors[anchors.Count - 1].col.enabled = true;


            // Grab joint
            walker.connectedBody = anchors[0].rb;
            ziplineWalker.isKinematic = true;
            ziplineGrab.isKinematic = activateOnGrab;
        }

        private void ClearExistingConnections()
        {
            // Children are gathered first and destroyed afterwards, because DestroyImmediate
            // removes a child at once and would shift the indices. Destroy, which defers removal
            // to the end of the frame, is used only in play mode.
            var objToDestroy = new List<GameObject>();

            for (int i = 0; i < connectionsHolder.childCount; i++)
            {
                objToDestroy.Add(connectionsHolder.GetChild(i).gameObject);
            }

            for (int i = 0; i < objToDestroy.Count; i++)
            {
                if (Application.isPlaying)
                {
                    GameObject.Destroy(objToDestroy[i]);
                }
                else
                {
                    GameObject.DestroyImmediate(objToDestroy[i]);
                }
            }
        }
    }

    [Serializable]
    public class ZiplineAnchor
    {
        public Transform t;
        public Rigidbody rb;
        public ZiplineAnchor previous;
        public ZiplineAnchor next;
        /// <summary>
        /// Offset from anchorsHolder's world position, measured in world space.
        /// </summary>
        public Vector3 localPosition;
        /// <summary>
        /// Rotation that turns +X toward the next anchor; Rebuild leaves it at its default for the
        /// last anchor.
        /// </summary>
        public Quaternion nextAnchorRotation;
        public Collider col;
        public bool isLast;
    }
}

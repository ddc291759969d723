// Stand-in for Unity's engine (UnityEngine): plain physics (gravity, velocities, box overlaps, queries).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>
        /// Gravity is fixed here; Unity exposes Physics.gravity as a property that can be read and
        /// set.
        /// </summary>
        private static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        private static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            IgnoreCollision(collider1, collider2, true);
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (ignore)
            {
                ignored.Add((collider1, collider2));
                ignored.Add((collider2, collider1));
            }
            else
            {
                ignored.Remove((collider1, collider2));
                ignored.Remove((collider2, collider1));
            }
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Query(layerMask, c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius);
        }

        // Orientation is ignored: the query box is axis-aligned.
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            Vector3 h = new Vector3(Math.Abs(halfExtents.x), Math.Abs(halfExtents.y), Math.Abs(halfExtents.z));
            return Query(layerMask, c => Overlaps(c.min, c.max, center - h, center + h));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        // Nearest box the ray enters within maxDistance; boxes holding the origin are not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Query(layerMask, c => true))
            {
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                Vector3 lo = c.min;
                Vector3 hi = c.max;
                Slab(ray.origin.x, ray.direction.x, lo.x, hi.x, ref enter, ref exit);
                Slab(ray.origin.y, ray.direction.y, lo.y, hi.y, ref enter, ref exit);
                Slab(ray.origin.z, ray.direction.z, lo.z, hi.z, ref enter, ref exit);
                if (enter >= 0f && enter <= exit && enter <= best)
                {
                    best = enter;
                    found = true;
                    hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * enter, distance = enter };
                }
            }
            return found;
        }

        private static void Slab(float o, float d, float lo, float hi, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-8f)
            {
                if (o < lo || o > hi)
                    enter = float.PositiveInfinity;
                return;
            }
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
        }

        private static Collider[] Query(int layerMask, Func<Collider, bool> test)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0 && test(c))
                    found.Add(c);
            }
            return found.ToArray();
        }

        private static bool Overlaps(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax)
        {
            return aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y && aMin.z <= bMax.z && bMin.z <= aMax.z;
        }

        /// <summary>
        /// Each step moves every non-kinematic body by gravity and its own velocity alone, with no
        /// drag and no regard to a useGravity setting; overlapping colliders are never pushed
        /// apart, and only OnCollisionEnter is sent, never OnCollisionStay or OnCollisionExit,
        /// unlike Unity's solver.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.isKinematic)
                    continue;
                body.velocity += gravity * dt;
                body.transform.position += body.velocity * dt;
                // Only the z turn is integrated here, while Unity turns a body about all three
                // axes of its angular velocity.
                if (body.angularVelocity.z != 0f)
                    body.transform.rotation = Quaternion.Euler(0f, 0f, body.angularVelocity.z * dt * Mathf.Rad2Deg) * body.transform.rotation;
            }

            List<Collider> colliders = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled)
                    colliders.Add(c);
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> begun = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    if (a.gameObject == b.gameObject || ignored.Contains((a, b)) || !Overlaps(a.min, a.max, b.min, b.max))
                        continue;
                    if (!Moving(a.GetComponent<Rigidbody>()) && !Moving(b.GetComponent<Rigidbody>()))
                        continue;
                    now.Add((a, b));
                    now.Add((b, a));
                    if (!touching.Contains((a, b)))
                        begun.Add((a, b));
                }
            }
            touching = now;

            // Messages go out after the pair scan, so a handler that moves or destroys objects does not disturb it.
            foreach ((Collider a, Collider b) in begun)
            {
                Collision forA = Describe(a, b);
                Collision forB = Describe(b, a);
                a.gameObject.SendMessage("OnCollisionEnter", forA);
                b.gameObject.SendMessage("OnCollisionEnter", forB);
            }
        }

        private static bool Moving(Rigidbody body) => body != null && !body.isKinematic;

        // What `self` feels on hitting `other`: the other's velocity relative to it, an impulse from the moving
        // body's mass, and one contact at the middle of the overlap with the normal pointing from other to self.
        private static Collision Describe(Collider self, Collider other)
        {
            Rigidbody selfBody = self.GetComponent<Rigidbody>();
            Rigidbody otherBody = other.GetComponent<Rigidbody>();
            Vector3 relative = (otherBody != null ? otherBody.velocity : new Vector3()) - (selfBody != null ? selfBody.velocity : new Vector3());
            // Unity reports the impulse its solver applied; here it is the relative velocity times
            // one mass, this body's if it moves and the other body's otherwise.
            float mass = Moving(selfBody) ? selfBody.mass : otherBody.mass;

            Vector3 lo = new Vector3(Math.Max(self.min.x, other.min.x), Math.Max(self.min.y, other.min.y), Math.Max(self.min.z, other.min.z));
            Vector3 hi = new Vector3(Math.Min(self.max.x, other.max.x), Math.Min(self.max.y, other.max.y), Math.Min(self.max.z, other.max.z));
            Vector3 away = self.transform.position - other.transform.position;
            // The game is 2D: the normal lies along x or y, whichever overlaps less.
            Vector3 normal = hi.x - lo.x < hi.y - lo.y
                ? new Vector3(away.x < 0f ? -1f : 1f, 0f, 0f)
                : new Vector3(0f, away.y < 0f ? -1f : 1f, 0f);

            return new Collision
            {
                gameObject = other.gameObject,
                collider = other,
                relativeVelocity = relative,
                impulse = relative * mass,
                contacts = new[] { new ContactPoint { point = (lo + hi) * 0.5f, normal = normal } }
            };
        }

        internal static void ResetState()
        {
            ignored.Clear();
            touching.Clear();
        }
    }
}

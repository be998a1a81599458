// Stand-in for Unity's physics: rigid bodies moved each step, axis-aligned collider bounds,
// trigger-enter messages by Unity's rule and raycasts against the bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public float mass = 1f;
        Vector3 pendingForce, pendingChange;

        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingForce += force / mass; break;
                case ForceMode.Acceleration: pendingForce += force; break;
                case ForceMode.Impulse: pendingChange += force / mass; break;
                default: pendingChange += force; break;
            }
        }

        /// <summary>
        /// Only position moves: angularVelocity is never applied, and there is no drag or kinematic
        /// mode, unlike Unity's rigid body.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (useGravity)
                velocity += Physics.gravity * dt;
            velocity += pendingForce * dt + pendingChange;
            pendingForce = pendingChange = Vector3.zero;
            transform.position += velocity * dt;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal virtual bool Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; return false; }

        internal bool Overlaps(Collider other)
        {
            Bounds(out Vector3 a0, out Vector3 a1);
            other.Bounds(out Vector3 b0, out Vector3 b1);
            return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(scale, center);
            Vector3 half = Vector3.Scale(scale, size) / 2f;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            min = c - half;
            max = c + half;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override bool Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale;
            // The sphere is tested as its bounding cube, so objects near its corners count as
            // overlapping where Unity would find no contact.
            float r = radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            Vector3 c = transform.position + Vector3.Scale(scale, center);
            min = c - Vector3.one * r;
            max = c + Vector3.one * r;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders()
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject go in EngineHost.LiveObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider col && col.enabled && !col.destroyed)
                            found.Add(col);
            return found;
        }

        /// <summary>
        /// Solid colliders never push each other apart in this stub, and only OnTriggerEnter is
        /// sent, never OnTriggerStay or OnTriggerExit, unlike Unity.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (GameObject go in EngineHost.LiveObjects())
                if (go.activeInHierarchy && go.GetComponent<Rigidbody>() is Rigidbody rb)
                    rb.Integrate(dt);

            List<Collider> all = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            foreach (Collider a in all)
            {
                Rigidbody body = a.attachedRigidbody;
                if (body == null)
                    continue;
                foreach (Collider b in all)
                {
                    if (a == b || (!a.isTrigger && !b.isTrigger) || b.attachedRigidbody == body || !a.Overlaps(b))
                        continue;
                    (Collider, Collider) key = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    if (now.Add(key) && !touching.Contains(key))
                        entered.Add(key);
                }
            }
            touching = now;
            foreach ((Collider a, Collider b) in entered)
            {
                Notify(a, b);
                Notify(b, a);
            }
        }

        /// <summary>Sends OnTriggerEnter to the collider's object and to its rigid body's object.</summary>
        static void Notify(Collider self, Collider other)
        {
            if (self.destroyed || other.destroyed)
                return;
            EngineHost.Send(self.gameObject, "OnTriggerEnter", other);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
                EngineHost.Send(body.gameObject, "OnTriggerEnter", other);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Raycast(origin, direction, out RaycastHit hit, maxDistance);
        }

        /// <summary>The nearest collider the ray enters; one the ray starts inside is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = float.MaxValue;
            foreach (Collider c in Colliders())
            {
                c.Bounds(out Vector3 min, out Vector3 max);
                float enter = 0, exit = maxDistance;
                if (!Slab(origin.x, d.x, min.x, max.x, ref enter, ref exit) || !Slab(origin.y, d.y, min.y, max.y, ref enter, ref exit)
                    || !Slab(origin.z, d.z, min.z, max.z, ref enter, ref exit) || enter <= 0 || enter >= best)
                    continue;
                best = enter;
                hitInfo = new RaycastHit { collider = c };
            }
            return hitInfo.collider != null;
        }

        static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-8f)
                return o >= min && o <= max;
            float t0 = (min - o) / d, t1 = (max - o) / d;
            if (t0 > t1)
                (t0, t1) = (t1, t0);
            enter = Math.Max(enter, t0);
            exit = Math.Min(exit, t1);
            return enter <= exit;
        }
    }
}

// Stand-in for the Unity engine's physics: each collider is an axis-aligned box in world space (around its
// turned local box). Linecast and Raycast find the nearest collider a segment crosses; each step sends
// OnTriggerEnter/Stay/Exit to the scripts of both objects of every overlapping pair where one collider is a
// trigger. Also CharacterController, Rigidbody and NavMeshAgent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A SphereCollider here is a box: half size is radius on every axis, so it is treated as a
    /// cube of side 2 × radius, unlike Unity's round sphere. A point near a corner of that cube
    /// counts as inside.
    /// </summary>
    public abstract class Collider : Component
    {
        static int lastId;
        internal int id = ++lastId;

        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        internal abstract Vector3 HalfSize { get; }

        /// <summary>The corners of the world box around the turned local box.</summary>
        internal (Vector3 min, Vector3 max) Bounds
        {
            get
            {
                var q = transform.rotation;
                var middle = transform.position + q * center;
                Vector3 e = HalfSize, ax = q * Vector3.right * e.x, ay = q * Vector3.up * e.y, az = q * Vector3.forward * e.z;
                var half = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return (middle - half, middle + half);
            }
        }
        internal bool Live => Alive && enabled && gameObject.inWorld && gameObject.activeInHierarchy;

        internal override void Cloned(Func<object, object> map) { id = ++lastId; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 HalfSize => size / 2;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 HalfSize => Vector3.one * radius;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 HalfSize => new Vector3(radius, Math.Max(height / 2, radius), radius);
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 HalfSize => new Vector3(radius, Math.Max(height / 2, radius), radius);

        /// <summary>Moves the transform by motion, kept on the ground plane (y 0).</summary>
        public void Move(Vector3 motion)
        {
            // There is no collision here: the move passes through every collider and only pins y
            // to 0. Unity's Move is stopped by colliders and returns CollisionFlags.
            var p = transform.position + motion;
            transform.position = new Vector3(p.x, 0, p.z);
        }
    }

    public struct RaycastHit
    {
        public float distance;
        public Vector3 point;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Only velocity changes, and it changes at once. No step in this stub moves a
            // Rigidbody by its velocity, unlike Unity, which integrates the velocity each physics
            // step.
            float dt = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Engine.FrameTime : 1f;
            float m = mode == ForceMode.Force || mode == ForceMode.Impulse ? mass : 1f;
            velocity += force * (dt / m);
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders() =>
            Engine.objects.ToArray().SelectMany(o => o.components.OfType<Collider>()).Where(c => c.Live);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) =>
            Cast(start, end - start, (end - start).magnitude, layerMask, out hitInfo);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, direction, maxDistance, layerMask, out hitInfo);

        /// <summary>The nearest collider on layerMask that the ray crosses within maxDistance, skipping those it starts inside.</summary>
        static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = default;
            var dir = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var (min, max) = c.Bounds;
                float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
                float tIn = 0, tOut = maxDistance;
                bool inside = true;
                for (int i = 0; i < 3 && tIn <= tOut; i++)
                {
                    inside &= o[i] >= lo[i] && o[i] <= hi[i];
                    if (Math.Abs(d[i]) < 1e-7f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) tOut = -1;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    tIn = Math.Max(tIn, Math.Min(t1, t2));
                    tOut = Math.Min(tOut, Math.Max(t1, t2));
                }
                if (inside || tIn > tOut || tIn >= best) continue;
                best = tIn;
                hitInfo = new RaycastHit { distance = tIn, point = origin + dir * tIn, collider = c };
            }
            return hitInfo.collider != null;
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        /// <summary>One physics step: agents walk, then trigger messages for the pairs that overlap.</summary>
        internal static void Step()
        {
            foreach (var agent in Engine.objects.ToArray().SelectMany(o => o.components.OfType<NavMeshAgent>()).ToArray())
                if (agent.Alive && agent.isActiveAndEnabled) agent.Walk(Time.deltaTime);

            var all = Colliders().ToArray();
            var boxes = all.Select(c => c.Bounds).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            // Pairs are found without checking for a Rigidbody, unlike Unity, which sends trigger
            // messages only when one of the two objects has a Rigidbody or a CharacterController.
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && Overlap(boxes[i], boxes[j]))
                        now.Add(all[i].id < all[j].id ? (all[i], all[j]) : (all[j], all[i]));
            var before = touching;
            touching = now;
            foreach (var p in before.Where(p => !now.Contains(p))) Tell(p, "OnTriggerExit");
            foreach (var p in now) Tell(p, before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
        }

        static void Tell((Collider a, Collider b) pair, string message)
        {
            if (pair.a.Alive && pair.a.gameObject.activeInHierarchy) Engine.Send(pair.a.gameObject, message, pair.b);
            if (pair.b.Alive && pair.b.gameObject.activeInHierarchy) Engine.Send(pair.b.gameObject, message, pair.a);
        }

        internal static void Clear() => touching.Clear();
    }

    /// <summary>Walks its transform toward the destination on the ground plane at speed.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3? destination;

        public float remainingDistance => destination is Vector3 d
            ? Vector3.Distance(new Vector3(d.x, 0, d.z), new Vector3(transform.position.x, 0, transform.position.z))
            : float.PositiveInfinity;

        public bool SetDestination(Vector3 target)
        {
            destination = new Vector3(target.x, 0, target.z);
            return true;
        }

        public void ResetPath() => destination = null;

        void OnDisable() => destination = null;

        internal void Walk(float dt)
        {
            if (destination is not Vector3 d) return;
            var from = new Vector3(transform.position.x, 0, transform.position.z);
            var way = d - from;
            float step = speed * dt;
            // The agent goes straight at the destination through any collider, with no nav mesh
            // and no acceleration, unlike Unity's agent, which follows a path.
            if (way.magnitude <= step) { transform.position = d; return; }
            transform.rotation = Quaternion.LookRotation(way);
            transform.position = from + way.normalized * step;
        }
    }
}

// Stand-in for the Unity engine's physics (queries, trigger messages, colliders, rigidbodies, character controller): colliders are their world bounds; queries and trigger messages are answered from them, with no simulation (bodies keep their state, no collision messages). Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0, Ignore = 1, Collide = 2
    }

    public enum ForceMode
    {
        Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0, Sides = 1, Above = 2, Below = 4
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    // Queries test the active, enabled colliders of the loaded scenes as their world bounds (box, sphere,
    // capsule, character controller: axis-aligned boxes), nearest hit first; a ray or sphere that starts
    // inside a collider does not hit it, as in the engine.
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask, q);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask, q);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCast(ray.origin, 0f, ray.direction, out hitInfo, maxDistance, layerMask, q);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, 0f, ray.direction, maxDistance, layerMask, q).ToArray();
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = Cast(origin, radius, direction, maxDistance, layerMask, q).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, q);
        }

        // Nearest first.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return Colliders(layerMask, q)
                .Select(c => new { c, d = (c.bounds.ClosestPoint(position) - position).sqrMagnitude })
                .Where(x => x.d <= radius * radius)
                .OrderBy(x => x.d)
                .Select(x => x.c)
                .ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return OverlapSphere(position, radius, layerMask, q).Length > 0;
        }

        private static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            return Collider.Active().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger));
        }

        // The bounds grown by the radius, crossed by the ray: slab test; hits are sorted by distance.
        private static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            Vector3 dir = direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            if (dir == Vector3.zero)
            {
                return hits;
            }
            foreach (Collider c in Colliders(layerMask, q))
            {
                Bounds b = c.bounds;
                b.Expand(radius * 2f);
                if (b.Contains(origin))
                {
                    continue;
                }
                float enter = 0f;
                float exit = maxDistance;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = origin[i], d = dir[i], lo = b.min[i], hi = b.max[i];
                    if (Mathf.Abs(d) < 1e-8f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2)
                    {
                        float t = t1;
                        t1 = t2;
                        t2 = t;
                    }
                    if (t1 > enter)
                    {
                        enter = t1;
                        axis = i;
                    }
                    exit = Mathf.Min(exit, t2);
                    miss = enter > exit;
                }
                if (miss || axis < 0)
                {
                    continue;
                }
                Vector3 normal = Vector3.zero;
                normal[axis] = dir[axis] > 0f ? -1f : 1f;
                Vector3 centre = origin + dir * enter;
                hits.Add(new RaycastHit { collider = c, distance = enter, normal = normal, point = c.bounds.ClosestPoint(centre) });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }
    }

    // Sent on the frame step, after FixedUpdate: OnTriggerEnter when a trigger's bounds start to overlap another
    // collider's, OnTriggerStay while they do, OnTriggerExit when they stop, to both objects (and to the
    // rigidbody's object when it is another one). Pairs whose collider is destroyed or switched off just end.
    internal static class Triggers
    {
        private static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        public static void Step()
        {
            Collider[] all = Collider.Active().ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in all.Where(c => c.isTrigger))
            {
                Bounds b = trigger.bounds;
                foreach (Collider other in all)
                {
                    // Any trigger overlapping another collider forms a pair here, with no
                    // Rigidbody needed; Unity sends trigger messages only when at least one of the
                    // two objects has a Rigidbody (a CharacterController also counts).
                    if (other != trigger && other.gameObject != trigger.gameObject && (trigger.attachedRigidbody == null || trigger.attachedRigidbody != other.attachedRigidbody) && !(other.isTrigger && now.Contains((other, trigger))) && b.Intersects(other.bounds))
                    {
                        now.Add((trigger, other));
                    }
                }
            }
            (Collider, Collider)[] before = _touching.ToArray();
            _touching.Clear();
            foreach ((Collider, Collider) pair in now)
            {
                _touching.Add(pair);
            }
            foreach ((Collider, Collider) pair in before.Where(p => !now.Contains(p) && Collider.IsActive(p.Item1) && Collider.IsActive(p.Item2)))
            {
                Send("OnTriggerExit", pair);
            }
            foreach ((Collider, Collider) pair in now)
            {
                Send(before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter", pair);
            }
        }

        public static void Reset() => _touching.Clear();

        private static void Send(string message, (Collider, Collider) pair)
        {
            Send(message, pair.Item1, pair.Item2);
            Send(message, pair.Item2, pair.Item1);
        }

        private static void Send(string message, Collider to, Collider other)
        {
            if (!Collider.IsActive(to) || !Collider.IsActive(other))
            {
                return;
            }
            Rigidbody body = to.attachedRigidbody;
            IEnumerable<GameObject> targets = body != null && body.gameObject != to.gameObject ? new[] { to.gameObject, body.gameObject } : new[] { to.gameObject };
            foreach (MonoBehaviour mb in targets.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToArray())
            {
                if (!mb._destroyed)
                {
                    Internal.Messages.SendByName(mb, message, other);
                }
            }
        }
    }

    public class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        [SerializeField]
        private bool m_IsTrigger;

        private static readonly List<Collider> _all = new List<Collider>();

        public Collider()
        {
            _all.Add(this);
        }

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);

        // Enabled, on an active object of a loaded scene (not a prefab asset).
        internal static bool IsActive(Collider c)
        {
            return !c._destroyed && c.m_Enabled && c.gameObject != null && c.gameObject.activeInHierarchy
                && c.gameObject.RootScene != null && c.gameObject.RootScene.IsLoaded;
        }

        internal static IEnumerable<Collider> Active()
        {
            _all.RemoveAll(c => c._destroyed);
            return _all.Where(IsActive).ToArray();
        }

        protected Bounds WorldBounds(Vector3 center, Vector3 size)
        {
            Vector3 s = transform.lossyScale;
            return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => WorldBounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds => WorldBounds(center, Vector3.one * radius * 2f);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        public override Bounds bounds => WorldBounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f));
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    // Velocities are kept; with no simulation, positions change only through MovePosition and MoveRotation.
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }

        /// <summary>
        /// Both moves set the transform at once in this stub; Unity carries out MovePosition and
        /// MoveRotation during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;

        /// <summary>
        /// The velocity changes at once here: Force adds force/mass*fixedDeltaTime, Acceleration
        /// adds force*fixedDeltaTime, Impulse adds force/mass and VelocityChange adds force, so an
        /// Impulse of (4,0,0) on mass 2 adds (2,0,0). Unity applies added forces during the next
        /// physics step, so its velocity does not change right after the call.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float dt = Time.fixedDeltaTime;
            velocity += mode == ForceMode.Force ? force / mass * dt
                : mode == ForceMode.Acceleration ? force * dt
                : mode == ForceMode.Impulse ? force / mass
                : force;
        }
    }

    // Move applies the motion to the transform and records the velocity; the one collision kept is the
    // ground: a motion downwards stops on the top of a solid collider that was under the feet (Below, grounded).
    public class CharacterController : Collider
    {
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        /// <summary>
        /// slopeLimit and stepOffset are stored but never read by Move in this stub, whereas
        /// Unity's controller uses them to stop on steep slopes and to climb steps.
        /// </summary>
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }

        public override Bounds bounds => WorldBounds(center, new Vector3(radius * 2f, height, radius * 2f));

        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            float feet = bounds.min.y;
            transform.position += motion;
            isGrounded = motion.y < 0f && Land(feet);
            velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }

        // Lifts the controller onto the highest solid top between the feet before and after the move.
        private bool Land(float feet)
        {
            Bounds now = bounds;
            float ground = float.NegativeInfinity;
            foreach (Collider c in Active())
            {
                Bounds b = c.bounds;
                if (c != this && !c.isTrigger && !c.transform.IsChildOf(transform) && b.max.y <= feet + 1e-4f && b.max.y > now.min.y
                    && b.min.x <= now.max.x && b.max.x >= now.min.x && b.min.z <= now.max.z && b.max.z >= now.min.z)
                {
                    ground = Mathf.Max(ground, b.max.y);
                }
            }
            if (float.IsNegativeInfinity(ground))
            {
                return false;
            }
            transform.position += Vector3.up * (ground - now.min.y);
            return true;
        }

        public bool SimpleMove(Vector3 speed)
        {
            // Unity's SimpleMove applies gravity, but this stub adds none. The motion therefore
            // has no downward part, Move never lands, and the result is always false.
            Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }
}

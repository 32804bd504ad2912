// Stand-in for the Unity engine's physics and navigation (UnityEngine.Physics, Collider, BoxCollider,
// SphereCollider, Rigidbody, Collision, RaycastHit, NavMeshAgent). Not Unity's code and not a
// physics engine: colliders are world-aligned boxes and spheres, bodies move by their velocity, and
// each fixed step reports colliders that start or stop touching, as the scripts expect.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                        return rb;
                }
                return null;
            }
        }

        public Bounds bounds { get { return ComputeBounds(); } }

        internal virtual Bounds ComputeBounds() { return new Bounds(transform.position, Vector3.zero); }
        internal virtual bool IsSphere { get { return false; } }
        internal virtual float WorldRadius { get { return 0f; } }

        internal bool Live { get { return m_Enabled && !m_destroyed && gameObject.activeInHierarchy; } }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override Bounds ComputeBounds()
        {
            Bounds b = new Bounds(transform.TransformPoint(m_Center), Vector3.zero);
            Vector3 h = m_Size * 0.5f;
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(m_Center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
            return b;
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override bool IsSphere { get { return true; } }

        internal override float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal override Bounds ComputeBounds()
        {
            float r = WorldRadius;
            return new Bounds(transform.TransformPoint(m_Center), new Vector3(r, r, r) * 2f);
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField] bool m_IsKinematic;
        [SerializeField] bool m_UseGravity = true;
        [NonSerialized] bool m_sleeping;
        [NonSerialized] Vector3 m_velocity;

        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        /// <summary>Kept for the scripts; this stand-in has no gravity.</summary>
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        /// <summary>
        /// The value is stored but never applied, because Integrate moves position only, so bodies
        /// here never spin; Unity rotates a body by its angular velocity.
        /// </summary>
        public Vector3 angularVelocity { get; set; }

        public Vector3 velocity
        {
            get { return m_velocity; }
            set { m_velocity = value; m_sleeping = false; }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        /// <summary>
        /// The move takes effect at once here; Unity applies MovePosition and MoveRotation during
        /// the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
        public void Sleep() { m_sleeping = true; m_velocity = Vector3.zero; angularVelocity = Vector3.zero; }

        /// <summary>
        /// Position advances by velocity times dt with no gravity, drag or collision response, so a
        /// velocity of (2, 0, 0) over a 0.02 step moves the body 0.04 along x.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (!m_IsKinematic && !m_sleeping && m_velocity != Vector3.zero)
                transform.position += m_velocity * dt;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        static HashSet<(Collider, Collider)> s_contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders(int layerMask)
        {
            return Engine.FindAll<Collider>().Where(c => c.Live && ((1 << c.gameObject.layer) & layerMask) != 0).ToList();
        }

        static bool Overlap(Collider a, Bounds ab, Collider b, Bounds bb)
        {
            if (a.IsSphere && b.IsSphere)
                return (ab.center - bb.center).sqrMagnitude <= Sqr(a.WorldRadius + b.WorldRadius);
            if (a.IsSphere)
                return bb.SqrDistance(ab.center) <= Sqr(a.WorldRadius);
            if (b.IsSphere)
                return ab.SqrDistance(bb.center) <= Sqr(b.WorldRadius);
            return ab.Intersects(bb);
        }

        static float Sqr(float f) { return f * f; }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, AllLayers);
        }

        /// <summary>
        /// Box colliders are tested by their world-aligned bounds, so a rotated box counts as
        /// larger than it is; Unity tests the collider's true shape.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => c.IsSphere
                ? (c.bounds.center - position).sqrMagnitude <= Sqr(radius + c.WorldRadius)
                : c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        /// <summary>
        /// The orientation only enlarges the world-aligned box around the rotated corners, so a
        /// rotated query box covers more space than in Unity, which tests the oriented box.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            Bounds box = OrientedBounds(center, halfExtents, orientation);
            return Colliders(layerMask).Where(c => c.bounds.Intersects(box)).ToArray();
        }

        static Bounds OrientedBounds(Vector3 center, Vector3 halfExtents, Quaternion orientation)
        {
            Bounds b = new Bounds(center, Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(center + orientation * new Vector3((i & 1) == 0 ? -halfExtents.x : halfExtents.x, (i & 2) == 0 ? -halfExtents.y : halfExtents.y, (i & 4) == 0 ? -halfExtents.z : halfExtents.z));
            return b;
        }

        /// <summary>Like Unity, a ray starting inside a collider does not hit it.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return RaycastAll(ray, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>
        /// Box colliders are hit on their world-aligned bounds here, not on their rotated shape as
        /// in Unity.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                float d;
                if (c.IsSphere)
                {
                    if (!RaySphere(ray, b.center, c.WorldRadius, out d))
                        continue;
                }
                else if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d))
                    continue;
                if (d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
            }
            return hits.ToArray();
        }

        static bool RaySphere(Ray ray, Vector3 center, float r, out float d)
        {
            Vector3 oc = ray.origin - center;
            float b = Vector3.Dot(oc, ray.direction);
            float c = oc.sqrMagnitude - r * r;
            float disc = b * b - c;
            d = -b - Mathf.Sqrt(Mathf.Max(0f, disc));
            return c > 0 && disc >= 0 && d >= 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        /// <summary>The box is swept as its world-aligned bounds; colliders it starts in are hit at distance 0.</summary>
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask)
        {
            Bounds box = OrientedBounds(center, halfExtents, orientation);
            Ray ray = new Ray(center, direction);
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = new Bounds(c.bounds.center, c.bounds.size + box.size);
                float d;
                if (b.IntersectRay(ray, out d) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
            }
            return hits.ToArray();
        }

        /// <summary>One fixed step: bodies move, then touching pairs that changed get their messages.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Engine.FindAll<Rigidbody>())
                if (rb.gameObject.activeInHierarchy)
                    rb.Integrate(dt);
            List<Collider> all = Colliders(AllLayers);
            Bounds[] bounds = all.Select(c => c.bounds).ToArray();
            Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    if ((bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j]))
                        continue;
                    if (Overlap(all[i], bounds[i], all[j], bounds[j]))
                        now.Add((all[i], all[j]));
                }
            var entered = now.Where(p => !s_contacts.Contains(p)).ToList();
            var left = s_contacts.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToList();
            s_contacts = now;
            foreach (var p in entered)
                Report(p.Item1, p.Item2, true);
            foreach (var p in left)
                Report(p.Item1, p.Item2, false);
        }

        static void Report(Collider a, Collider b, bool enter)
        {
            if (a.isTrigger || b.isTrigger)
            {
                string msg = enter ? "OnTriggerEnter" : "OnTriggerExit";
                Deliver(a, msg, b);
                Deliver(b, msg, a);
                return;
            }
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if ((ra == null || ra.isKinematic) && (rb == null || rb.isKinematic))
                return;
            string cmsg = enter ? "OnCollisionEnter" : "OnCollisionExit";
            Vector3 point = b.ClosestPointOnBounds(a.bounds.center);
            Deliver(a, cmsg, new Collision { collider = b, contacts = new[] { new ContactPoint { point = point, otherCollider = b } } });
            Deliver(b, cmsg, new Collision { collider = a, contacts = new[] { new ContactPoint { point = point, otherCollider = a } } });
        }

        static void Deliver(Collider self, string message, object arg)
        {
            Engine.SendToGameObject(self.gameObject, message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
                Engine.SendToGameObject(body.gameObject, message, arg);
        }

        /// <summary>OnMouseDown goes to the first collider under the pointer, seen from the main camera.</summary>
        internal static void SendMouseDown(Vector3 screen)
        {
            Camera cam = Camera.main;
            RaycastHit hit;
            if (cam != null && Raycast(cam.ScreenPointToRay(screen), out hit))
                Engine.SendToGameObject(hit.collider.gameObject, "OnMouseDown", null);
        }
    }

    /// <summary>Drives straight toward its destination on the ground (y = baseOffset) and stops within stoppingDistance.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float height = 2f;
        public float baseOffset;
        public float stoppingDistance;
        [NonSerialized] Vector3 m_destination;
        [NonSerialized] bool m_hasPath;

        public Vector3 velocity { get; private set; }
        /// <summary>
        /// This is always false because no path is computed; in Unity a path can be pending for a
        /// while after SetDestination.
        /// </summary>
        public bool pathPending { get { return false; } }
        public bool hasPath { get { return m_hasPath; } }

        public Vector3 destination
        {
            get { return m_destination; }
            set { SetDestination(value); }
        }

        /// <summary>
        /// This is the flat straight-line distance to the destination; Unity measures along the
        /// computed path's corners.
        /// </summary>
        public float remainingDistance
        {
            get { return m_hasPath ? Flat(m_destination - transform.position).magnitude : 0f; }
        }

        /// <summary>
        /// This always succeeds; Unity returns false when no path request can be made, such as when
        /// the agent is off the NavMesh.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            m_destination = target;
            m_hasPath = true;
            return true;
        }

        static Vector3 Flat(Vector3 v)
        {
            return new Vector3(v.x, 0f, v.z);
        }

        internal static void MoveAll(float dt)
        {
            foreach (NavMeshAgent a in Engine.FindAll<NavMeshAgent>())
                if (a.isActiveAndEnabled)
                    a.Move(dt);
        }

        void Move(float dt)
        {
            Vector3 pos = transform.position;
            pos.y = baseOffset;
            velocity = Vector3.zero;
            if (m_hasPath)
            {
                Vector3 to = Flat(m_destination - pos);
                float dist = to.magnitude;
                if (dist > stoppingDistance && dist > 0.0001f)
                {
                    float step = Mathf.Min(speed * dt, dist - stoppingDistance);
                    pos += to / dist * step;
                    velocity = to / dist * speed;
                    transform.rotation = Quaternion.LookRotation(to);
                }
            }
            transform.position = pos;
        }
    }
}

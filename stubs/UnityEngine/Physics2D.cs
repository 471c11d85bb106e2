// Stand-in for UnityEngine's 2D physics (Rigidbody2D, colliders, Physics2D queries, contacts, joints,
// effectors) and the 3D Collider that src names: plain, no collision response. Each physics step the
// bodies integrate forces, gravity and velocity into their transform; overlapping colliders then raise
// OnTriggerEnter2D/Stay/Exit or OnCollisionEnter2D/Stay/Exit, and the queries test the same shapes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public enum CapsuleDirection2D
    {
        Vertical = 0,
        Horizontal = 1
    }

    public static partial class EngineLoop
    {
        static partial void PhysicsStep(float dt)
        {
            Physics2D.Step(dt);
        }

        static partial void PhysicsReset()
        {
            Physics2D.ResetAll();
        }
    }

    #region Bodies

    public class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> all = new List<Rigidbody2D>();
        private static int nextId;
        internal readonly int id;

        [SerializeField] private Vector2 m_Velocity;
        [SerializeField] private float m_AngularVelocity;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private float m_LinearDrag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private bool m_Simulated = true;
        [SerializeField] private RigidbodyConstraints2D m_Constraints;
        [SerializeField] private Vector2 m_CenterOfMass;
        [SerializeField] private bool m_UseFullKinematicContacts;

        private Vector2 force;
        private float torque;
        private bool sleeping;
        private bool hasMovePosition;
        private Vector2 movePosition;
        private bool hasMoveRotation;
        private float moveRotation;

        public Rigidbody2D()
        {
            id = ++nextId;
            all.Add(this);
        }

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; sleeping = false; } }

        /// <summary>Degrees per second.</summary>
        public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; sleeping = false; } }
        public float mass { get { return m_Mass; } set { m_Mass = Math.Max(value, 0.0001f); } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public float drag { get { return m_LinearDrag; } set { m_LinearDrag = Math.Max(value, 0f); } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = Math.Max(value, 0f); } }
        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; } }
        public bool isKinematic { get { return m_BodyType == RigidbodyType2D.Kinematic; } set { m_BodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; } }
        public RigidbodyConstraints2D constraints { get { return m_Constraints; } set { m_Constraints = value; } }

        public bool freezeRotation
        {
            get { return (m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { m_Constraints = value ? m_Constraints | RigidbodyConstraints2D.FreezeRotation : m_Constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }

        public bool useFullKinematicContacts { get { return m_UseFullKinematicContacts; } set { m_UseFullKinematicContacts = value; } }

        /// <summary>Local point, relative to the body's transform.</summary>
        public Vector2 centerOfMass { get { return m_CenterOfMass; } set { m_CenterOfMass = value; } }
        private Vector2 worldCenterOfMass { get { return transform.TransformPoint(m_CenterOfMass); } }

        /// <summary>Rotational inertia from the box around the attached colliders (a unit square when none).</summary>
        internal float inertia
        {
            get
            {
                float w = 1f;
                float h = 1f;
                bool found = false;
                Vector2 min = Vector2.zero;
                Vector2 max = Vector2.zero;
                foreach (Collider2D c in Collider2D.all)
                {
                    if (c == null || c.gameObject == null || (object)c.attachedRigidbody != this)
                    {
                        continue;
                    }
                    Shape2D s = c.WorldShape();
                    if (s.pts.Length == 0)
                    {
                        continue;
                    }
                    if (!found)
                    {
                        min = s.min;
                        max = s.max;
                        found = true;
                    }
                    else
                    {
                        min = new Vector2(Math.Min(min.x, s.min.x), Math.Min(min.y, s.min.y));
                        max = new Vector2(Math.Max(max.x, s.max.x), Math.Max(max.y, s.max.y));
                    }
                }
                if (found)
                {
                    w = Math.Max(max.x - min.x, 0.01f);
                    h = Math.Max(max.y - min.y, 0.01f);
                }
                return m_Mass * (w * w + h * h) / 12f;
            }
        }

        /// <summary>
        /// This stub reads and writes the transform directly. In Unity, setting position moves the
        /// body, and the transform follows only after the next simulation step.
        /// </summary>
        public Vector2 position { get { Vector3 p = transform.position; return new Vector2(p.x, p.y); } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }

        /// <summary>Degrees, the transform's rotation about z.</summary>
        public float rotation { get { return transform.eulerAngles.z; } set { SetAngle(value); } }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            sleeping = false;
            if (mode == ForceMode2D.Impulse)
            {
                m_Velocity += force / m_Mass;
            }
            else
            {
                this.force += force;
            }
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            AddForce(force, mode);
            Vector2 r = position - worldCenterOfMass;
            AddTorque(r.x * force.y - r.y * force.x, mode);
        }

        /// <summary>Torque in N·m; the angular velocity changes by torque / inertia (radians, shown in degrees).</summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            sleeping = false;
            if (mode == ForceMode2D.Impulse)
            {
                m_AngularVelocity += torque / inertia * (180f / (float)Math.PI);
            }
            else
            {
                this.torque += torque;
            }
        }

        /// <summary>Moves the body to the position during the next physics step.</summary>
        public void MovePosition(Vector2 position)
        {
            hasMovePosition = true;
            movePosition = position;
        }

        /// <summary>Turns the body to the angle (degrees) during the next physics step.</summary>
        public void MoveRotation(float angle)
        {
            hasMoveRotation = true;
            moveRotation = angle;
        }

        /// <summary>
        /// In this stub a body sleeps only when Sleep is called and stays asleep until it is woken
        /// through a call. Unity also puts slow bodies to sleep by itself and wakes them on
        /// contact.
        /// </summary>
        public void Sleep()
        {
            sleeping = true;
            m_Velocity = Vector2.zero;
            m_AngularVelocity = 0f;
        }

        public void WakeUp()
        {
            sleeping = false;
        }

        internal bool Live { get { return m_Simulated && gameObject != null && gameObject.activeInHierarchy; } }

        private void SetAngle(float angle)
        {
            Vector3 e = transform.eulerAngles;
            transform.rotation = Quaternion.Euler(e.x, e.y, angle);
        }

        private Vector2 targetPosition;
        private float targetAngle;
        private bool writePosition;
        private bool writeAngle;

        /// <summary>Works out where the body is after dt; Apply writes it into the transform.</summary>
        internal bool Integrate(float dt)
        {
            writePosition = false;
            writeAngle = false;
            if (m_BodyType == RigidbodyType2D.Dynamic && !sleeping)
            {
                Vector2 acceleration = Physics2D.gravity * m_GravityScale + force / m_Mass;
                m_Velocity += acceleration * dt;
                if (torque != 0f)
                {
                    m_AngularVelocity += torque / inertia * (180f / (float)Math.PI) * dt;
                }
                m_Velocity *= 1f / (1f + m_LinearDrag * dt);
                m_AngularVelocity *= 1f / (1f + m_AngularDrag * dt);
            }
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                m_Velocity.x = 0f;
            }
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                m_Velocity.y = 0f;
            }
            if ((m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0)
            {
                m_AngularVelocity = 0f;
            }
            force = Vector2.zero;
            torque = 0f;

            if (m_BodyType != RigidbodyType2D.Static)
            {
                if (hasMovePosition)
                {
                    targetPosition = movePosition;
                    writePosition = true;
                }
                else if (!sleeping && (m_Velocity.x != 0f || m_Velocity.y != 0f))
                {
                    targetPosition = position + m_Velocity * dt;
                    writePosition = true;
                }
                if (hasMoveRotation)
                {
                    targetAngle = moveRotation;
                    writeAngle = true;
                }
                else if (!sleeping && m_AngularVelocity != 0f)
                {
                    targetAngle = rotation + m_AngularVelocity * dt;
                    writeAngle = true;
                }
            }
            hasMovePosition = false;
            hasMoveRotation = false;
            return writePosition || writeAngle;
        }

        internal void Apply()
        {
            if (writePosition)
            {
                position = targetPosition;
            }
            if (writeAngle)
            {
                SetAngle(targetAngle);
            }
        }
    }

    #endregion

    #region Colliders

    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();
        private static int nextId;
        internal readonly int id;

        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;
        [SerializeField] private bool m_UsedByEffector;
        [SerializeField] private bool m_UsedByComposite;

        public Collider2D()
        {
            id = ++nextId;
            all.Add(this);
        }

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        /// <summary>
        /// usedByEffector and usedByComposite are only stored. A collider used by a composite still
        /// collides on its own here, and no effector acts on it.
        /// </summary>
        public bool usedByEffector { get { return m_UsedByEffector; } set { m_UsedByEffector = value; } }
        public bool usedByComposite { get { return m_UsedByComposite; } set { m_UsedByComposite = value; } }

        /// <summary>The Rigidbody2D on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        /// <summary>World-space box around the shape.</summary>
        public Bounds bounds
        {
            get
            {
                Shape2D s = WorldShape();
                Vector2 center = (s.min + s.max) * 0.5f;
                Vector2 size = s.max - s.min;
                return new Bounds(new Vector3(center.x, center.y, transform.position.z), new Vector3(size.x, size.y, 0f));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            return Shape2D.Touching(WorldShape(), Shape2D.Point(point));
        }

        /// <summary>Whether the last physics step found this collider in contact with the other.</summary>
        public bool IsTouching(Collider2D collider)
        {
            return Physics2D.AreTouching(this, collider);
        }

        /// <summary>The collider's shape in world space (none for a bare Collider2D).</summary>
        internal virtual Shape2D WorldShape()
        {
            return Shape2D.Make(new Vector2[0], 0f);
        }

        /// <summary>Enabled, on an active object, on a simulated body (or none).</summary>
        internal bool Live
        {
            get
            {
                if (gameObject == null || !enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                Rigidbody2D rb = attachedRigidbody;
                return rb == null || rb.simulated;
            }
        }

        /// <summary>Length in world units of a local step along x and along y (the transform's scale).</summary>
        internal Vector2 WorldScale()
        {
            Vector2 o = transform.TransformPoint(offset);
            Vector2 x = transform.TransformPoint(offset + new Vector2(1f, 0f));
            Vector2 y = transform.TransformPoint(offset + new Vector2(0f, 1f));
            return new Vector2((x - o).magnitude, (y - o).magnitude);
        }

        internal Shape2D LocalPolygon(Vector2[] local)
        {
            Vector2[] world = new Vector2[local.Length];
            for (int i = 0; i < local.Length; i++)
            {
                world[i] = transform.TransformPoint(local[i] + offset);
            }
            return Shape2D.Make(world, 0f);
        }

        internal Shape2D LocalBounds(Vector2[] local)
        {
            if (local == null || local.Length == 0)
            {
                return Shape2D.Make(new Vector2[0], 0f);
            }
            Shape2D s = LocalPolygon(local);
            return Shape2D.Make(new[] { s.min, new Vector2(s.max.x, s.min.y), s.max, new Vector2(s.min.x, s.max.y) }, 0f);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override Shape2D WorldShape()
        {
            Vector2 scale = WorldScale();
            return Shape2D.Make(new Vector2[] { transform.TransformPoint(offset) }, m_Radius * Math.Max(scale.x, scale.y));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override Shape2D WorldShape()
        {
            float x = m_Size.x * 0.5f;
            float y = m_Size.y * 0.5f;
            return LocalPolygon(new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) });
        }
    }

    public class CapsuleCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(0.5f, 1f);
        [SerializeField] private CapsuleDirection2D m_Direction = CapsuleDirection2D.Vertical;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public CapsuleDirection2D direction { get { return m_Direction; } set { m_Direction = value; } }

        internal override Shape2D WorldShape()
        {
            // A segment along the long side with round ends.
            bool vertical = m_Direction == CapsuleDirection2D.Vertical;
            float r = (vertical ? m_Size.x : m_Size.y) * 0.5f;
            float half = Math.Max((vertical ? m_Size.y : m_Size.x) * 0.5f - r, 0f);
            Vector2 axis = vertical ? new Vector2(0f, half) : new Vector2(half, 0f);
            Vector2 a = transform.TransformPoint(offset + axis);
            Vector2 b = transform.TransformPoint(offset - axis);
            Vector2 scale = WorldScale();
            return Shape2D.Make(new[] { a, b }, r * (vertical ? scale.x : scale.y));
        }
    }

    /// <summary>Tested by the box around its points.</summary>
    public class EdgeCollider2D : Collider2D
    {
        /// <summary>
        /// Because the edge is tested as the box around its points, an edge from (0,0) to (1,1)
        /// also touches a point at (1,0). Unity tests the edge line itself.
        /// </summary>
        [SerializeField] private Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
        public int pointCount { get { return m_Points.Length; } }

        internal override Shape2D WorldShape()
        {
            return LocalBounds(m_Points);
        }
    }

    /// <summary>Tested by the box around its points.</summary>
    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] m_Points = new Vector2[0];

        public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }

        internal override Shape2D WorldShape()
        {
            return LocalBounds(m_Points);
        }
    }

    /// <summary>3D collider: named by src (OnTriggerEnter(Collider)); no 3D physics runs.</summary>
    public class Collider : Component
    {
    }

    #endregion

    #region Contacts and hits

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }

        /// <summary>Points from the other collider towards this one.</summary>
        public Vector2 normal { get; internal set; }

        public float separation { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
    }

    /// <summary>What a collider learns of a contact: collider is the other one, otherCollider its own.</summary>
    public class Collision2D
    {
        private readonly ContactPoint2D[] m_Contacts;

        internal Collision2D(Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity, ContactPoint2D[] contacts)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
            rigidbody = collider.attachedRigidbody;
            otherRigidbody = otherCollider.attachedRigidbody;
            gameObject = collider.gameObject;
            transform = collider.transform;
            this.relativeVelocity = relativeVelocity;
            m_Contacts = contacts;
        }

        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public Rigidbody2D rigidbody { get; }
        public Rigidbody2D otherRigidbody { get; }
        public GameObject gameObject { get; }
        public Transform transform { get; }
        public Vector2 relativeVelocity { get; }

        public ContactPoint2D[] contacts { get { return (ContactPoint2D[])m_Contacts.Clone(); } }
        public int contactCount { get { return m_Contacts.Length; } }

        public ContactPoint2D GetContact(int index)
        {
            return m_Contacts[index];
        }
    }

    public struct Ray2D
    {
        private Vector2 m_Origin;
        private Vector2 m_Direction;

        public Ray2D(Vector2 origin, Vector2 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector2 origin { get { return m_Origin; } }
        public Vector2 direction { get { return m_Direction; } }

        public Vector2 GetPoint(float distance)
        {
            return m_Origin + m_Direction * distance;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }

        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    #endregion

    #region Physics2D

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;

        private static readonly HashSet<long> ignoredPairs = new HashSet<long>();
        private static readonly int[] ignoredLayers = new int[32];

        private sealed class Contact
        {
            public Collider2D a;
            public Collider2D b;
            public bool trigger;
            public Vector2 point;
            public Vector2 normal; // from b towards a
            public float separation;
        }

        private static Dictionary<long, Contact> touching = new Dictionary<long, Contact>();

        internal static void ResetAll()
        {
            gravity = new Vector2(0f, -9.81f);
            queriesHitTriggers = true;
            ignoredPairs.Clear();
            Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
            touching.Clear();
            Rigidbody2D.all.Clear();
            Collider2D.all.Clear();
            Joint2D.all.Clear();
        }

        internal static long Key(int a, int b)
        {
            return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            long key = Key(collider1.id, collider2.id);
            if (ignore)
            {
                ignoredPairs.Add(key);
            }
            else
            {
                ignoredPairs.Remove(key);
            }
        }

        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            return ignoredPairs.Contains(Key(collider1.id, collider2.id));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredLayers[layer1] |= 1 << layer2;
                ignoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                ignoredLayers[layer1] &= ~(1 << layer2);
                ignoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return (ignoredLayers[layer1] & (1 << layer2)) != 0;
        }

        internal static bool AreTouching(Collider2D a, Collider2D b)
        {
            return a != null && b != null && touching.ContainsKey(Key(a.id, b.id));
        }

        #region Queries

        private static List<Collider2D> Candidates(int layerMask)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in Collider2D.all)
            {
                if (c == null || !c.Live)
                {
                    continue;
                }
                if (!queriesHitTriggers && c.isTrigger)
                {
                    continue;
                }
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                list.Add(c);
            }
            return list;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        /// <summary>Every collider the ray meets, nearest first; one that holds the origin is met at distance 0.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            float length = direction.magnitude;
            if (length <= 0f || distance < 0f)
            {
                return hits.ToArray();
            }
            Vector2 dir = direction / length;
            foreach (Collider2D c in Candidates(layerMask))
            {
                Shape2D s = c.WorldShape();
                float t;
                Vector2 normal;
                if (Shape2D.Touching(s, Shape2D.Point(origin)))
                {
                    t = 0f;
                    normal = -dir;
                }
                else if (!s.Raycast(origin, dir, distance, out t, out normal))
                {
                    continue;
                }
                RaycastHit2D hit = new RaycastHit2D();
                hit.collider = c;
                hit.point = origin + dir * t;
                hit.normal = normal;
                hit.distance = t;
                hit.fraction = float.IsInfinity(distance) ? 0f : (distance > 0f ? t / distance : 0f);
                hits.Add(hit);
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = end - start;
            RaycastHit2D hit = Raycast(start, d, d.magnitude, layerMask);
            if (hit)
            {
                hit.fraction = d.magnitude > 0f ? hit.distance / d.magnitude : 0f;
            }
            return hit;
        }

        private static Collider2D[] Overlapping(Shape2D shape, int layerMask)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Candidates(layerMask))
            {
                if (Shape2D.Touching(c.WorldShape(), shape))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        private static Shape2D Box(Vector2 point, Vector2 size, float angle)
        {
            float rad = angle * (float)Math.PI / 180f;
            Vector2 ax = new Vector2((float)Math.Cos(rad), (float)Math.Sin(rad)) * (size.x * 0.5f);
            Vector2 ay = new Vector2(-(float)Math.Sin(rad), (float)Math.Cos(rad)) * (size.y * 0.5f);
            return Shape2D.Make(new[] { point - ax - ay, point + ax - ay, point + ax + ay, point - ax + ay }, 0f);
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] found = OverlapCircleAll(point, radius, layerMask);
            return found.Length > 0 ? found[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Overlapping(Shape2D.Make(new[] { point }, radius), layerMask);
        }

        /// <summary>angle in degrees.</summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] found = OverlapBoxAll(point, size, angle, layerMask);
            return found.Length > 0 ? found[0] : null;
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            return Overlapping(Box(point, size, angle), layerMask);
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] found = Overlapping(Shape2D.Point(point), layerMask);
            return found.Length > 0 ? found[0] : null;
        }

        #endregion

        #region Step

        /// <summary>One physics step: moves the bodies, then finds the contacts and sends their messages.</summary>
        internal static void Step(float dt)
        {
            // Bodies are only moved, never pushed apart. Colliding dynamic bodies pass through
            // each other and keep their velocities, whereas Unity's solver separates them and
            // changes their motion.
            MoveBodies(dt);
            FindContacts();
        }

        private static void MoveBodies(float dt)
        {
            Rigidbody2D.all.RemoveAll(b => b == null);
            List<KeyValuePair<int, Rigidbody2D>> moved = new List<KeyValuePair<int, Rigidbody2D>>();
            foreach (Rigidbody2D rb in Rigidbody2D.all)
            {
                if (rb.Live && rb.Integrate(dt))
                {
                    int depth = 0;
                    for (Transform t = rb.transform.parent; t != null; t = t.parent)
                    {
                        depth++;
                    }
                    moved.Add(new KeyValuePair<int, Rigidbody2D>(depth, rb));
                }
            }
            // Each body's new place was worked out from where all stood; parents are written first so
            // that moving a parent does not carry a child body away from its own new place.
            moved.Sort((x, y) => x.Key.CompareTo(y.Key));
            foreach (KeyValuePair<int, Rigidbody2D> m in moved)
            {
                if (m.Value != null)
                {
                    m.Value.Apply();
                }
            }
        }

        private static bool Dynamic(Rigidbody2D rb)
        {
            return rb != null && rb.bodyType == RigidbodyType2D.Dynamic;
        }

        private static bool Kinematic(Rigidbody2D rb)
        {
            return rb != null && rb.bodyType == RigidbodyType2D.Kinematic;
        }

        /// <summary>Unity's rules for which pairs report: at least one body that isn't static; a
        /// contact (not trigger) needs a dynamic body, or a kinematic one with full kinematic contacts.</summary>
        private static bool Reports(Rigidbody2D a, Rigidbody2D b, bool trigger)
        {
            bool anyBody = Dynamic(a) || Dynamic(b) || Kinematic(a) || Kinematic(b);
            if (!anyBody)
            {
                return false;
            }
            if (trigger)
            {
                return true;
            }
            if (Dynamic(a) || Dynamic(b))
            {
                return true;
            }
            return (Kinematic(a) && a.useFullKinematicContacts) || (Kinematic(b) && b.useFullKinematicContacts);
        }

        private static void FindContacts()
        {
            Collider2D.all.RemoveAll(c => c == null);
            List<Collider2D> live = new List<Collider2D>();
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            List<Shape2D> shapes = new List<Shape2D>();
            foreach (Collider2D c in Collider2D.all)
            {
                if (!c.Live)
                {
                    continue;
                }
                Shape2D s = c.WorldShape();
                if (s.pts.Length == 0)
                {
                    continue;
                }
                live.Add(c);
                bodies.Add(c.attachedRigidbody);
                shapes.Add(s);
            }
            HashSet<long> jointed = Joint2D.NoCollisionPairs();

            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i];
                    Collider2D b = live[j];
                    Rigidbody2D ra = bodies[i];
                    Rigidbody2D rb = bodies[j];
                    if (ra != null && (object)ra == (object)rb)
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!Reports(ra, rb, trigger))
                    {
                        continue;
                    }
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || ignoredPairs.Contains(Key(a.id, b.id)))
                    {
                        continue;
                    }
                    if (ra != null && rb != null && jointed.Contains(Key(ra.id, rb.id)))
                    {
                        continue;
                    }
                    Vector2 point;
                    Vector2 normal;
                    float separation;
                    if (!Shape2D.Contact(shapes[i], shapes[j], out point, out normal, out separation))
                    {
                        continue;
                    }
                    now[Key(a.id, b.id)] = new Contact { a = a, b = b, trigger = trigger, point = point, normal = normal, separation = separation };
                }
            }

            List<KeyValuePair<string, Contact>> events = new List<KeyValuePair<string, Contact>>();
            foreach (KeyValuePair<long, Contact> pair in now)
            {
                Contact old;
                bool stay = touching.TryGetValue(pair.Key, out old) && old.trigger == pair.Value.trigger;
                events.Add(new KeyValuePair<string, Contact>(stay ? "Stay" : "Enter", pair.Value));
            }
            foreach (KeyValuePair<long, Contact> pair in touching)
            {
                Contact current;
                if (!now.TryGetValue(pair.Key, out current) || current.trigger != pair.Value.trigger)
                {
                    events.Add(new KeyValuePair<string, Contact>("Exit", pair.Value));
                }
            }
            touching = now;

            foreach (KeyValuePair<string, Contact> e in events)
            {
                Send(e.Key, e.Value);
            }
        }

        private static void Send(string phase, Contact c)
        {
            bool exit = phase == "Exit";
            if (c.a == null || c.b == null)
            {
                return;
            }
            if (!exit && (!c.a.Live || !c.b.Live))
            {
                return;
            }
            if (c.trigger)
            {
                SendTo(c.a, "OnTrigger" + phase + "2D", c.b);
                SendTo(c.b, "OnTrigger" + phase + "2D", c.a);
                return;
            }
            Rigidbody2D ra = c.a.attachedRigidbody;
            Rigidbody2D rb = c.b.attachedRigidbody;
            Vector2 va = ra != null ? ra.velocity : Vector2.zero;
            Vector2 vb = rb != null ? rb.velocity : Vector2.zero;
            ContactPoint2D[] forA = new ContactPoint2D[0];
            ContactPoint2D[] forB = new ContactPoint2D[0];
            if (!exit)
            {
                // Each collision carries a single contact point here. Unity's polygon contacts can
                // carry two.
                forA = new[] { new ContactPoint2D { point = c.point, normal = c.normal, separation = c.separation, collider = c.b, otherCollider = c.a, rigidbody = rb, otherRigidbody = ra, relativeVelocity = vb - va } };
                forB = new[] { new ContactPoint2D { point = c.point, normal = -c.normal, separation = c.separation, collider = c.a, otherCollider = c.b, rigidbody = ra, otherRigidbody = rb, relativeVelocity = va - vb } };
            }
            SendTo(c.a, "OnCollision" + phase + "2D", new Collision2D(c.b, c.a, vb - va, forA));
            SendTo(c.b, "OnCollision" + phase + "2D", new Collision2D(c.a, c.b, va - vb, forB));
        }

        /// <summary>To the collider's object and, as Unity does, to its body's object when that is another.</summary>
        private static void SendTo(Collider2D receiver, string message, object arg)
        {
            if (receiver == null || receiver.gameObject == null)
            {
                return;
            }
            GameObject go = receiver.gameObject;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D rb = receiver.attachedRigidbody;
            if (rb != null && rb.gameObject != null && (object)rb.gameObject != (object)go)
            {
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        #endregion
    }

    #endregion

    #region Shapes

    /// <summary>A convex shape in world space: a point, a segment or a polygon, grown by a radius
    /// (a circle is a point with a radius, a capsule a segment with one).</summary>
    internal struct Shape2D
    {
        public Vector2[] pts;
        public float radius;
        public Vector2 min;
        public Vector2 max;

        private const float Eps = 1e-6f;

        public static Shape2D Point(Vector2 p)
        {
            return Make(new[] { p }, 0f);
        }

        public static Shape2D Make(Vector2[] points, float radius)
        {
            // Drop repeated corners so that a flat box becomes a segment and a tiny one a point.
            List<Vector2> list = new List<Vector2>();
            foreach (Vector2 p in points)
            {
                if (list.Count == 0 || (p - list[list.Count - 1]).sqrMagnitude > Eps * Eps)
                {
                    list.Add(p);
                }
            }
            while (list.Count > 1 && (list[0] - list[list.Count - 1]).sqrMagnitude <= Eps * Eps)
            {
                list.RemoveAt(list.Count - 1);
            }
            if (list.Count == 3 && Math.Abs(Cross(list[1] - list[0], list[2] - list[0])) <= Eps)
            {
                // Three points on a line: keep the two ends.
                Vector2 a = list[0];
                Vector2 b = list[0];
                float best = -1f;
                foreach (Vector2 p in list)
                {
                    foreach (Vector2 q in list)
                    {
                        if ((p - q).sqrMagnitude > best)
                        {
                            best = (p - q).sqrMagnitude;
                            a = p;
                            b = q;
                        }
                    }
                }
                list = new List<Vector2> { a, b };
            }
            Shape2D s = new Shape2D();
            s.pts = list.ToArray();
            s.radius = Math.Max(radius, 0f);
            if (s.pts.Length > 0)
            {
                float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
                foreach (Vector2 p in s.pts)
                {
                    x0 = Math.Min(x0, p.x);
                    y0 = Math.Min(y0, p.y);
                    x1 = Math.Max(x1, p.x);
                    y1 = Math.Max(y1, p.y);
                }
                s.min = new Vector2(x0 - s.radius, y0 - s.radius);
                s.max = new Vector2(x1 + s.radius, y1 + s.radius);
            }
            return s;
        }

        private static float Dot(Vector2 a, Vector2 b)
        {
            return a.x * b.x + a.y * b.y;
        }

        private static float Cross(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }

        private static float Clamp01(float v)
        {
            return v < 0f ? 0f : (v > 1f ? 1f : v);
        }

        private Vector2 Centroid()
        {
            Vector2 c = Vector2.zero;
            foreach (Vector2 p in pts)
            {
                c += p;
            }
            return c / pts.Length;
        }

        private int EdgeCount { get { return pts.Length <= 2 ? 1 : pts.Length; } }

        private void Edge(int i, out Vector2 p, out Vector2 q)
        {
            p = pts[i];
            q = pts.Length == 1 ? pts[0] : pts[(i + 1) % pts.Length];
        }

        private bool Contains(Vector2 p)
        {
            if (pts.Length < 3)
            {
                return false;
            }
            bool pos = false;
            bool neg = false;
            for (int i = 0; i < pts.Length; i++)
            {
                float c = Cross(pts[(i + 1) % pts.Length] - pts[i], p - pts[i]);
                pos |= c > Eps;
                neg |= c < -Eps;
            }
            return !(pos && neg);
        }

        private static void ClosestOnSegments(Vector2 p1, Vector2 q1, Vector2 p2, Vector2 q2, out Vector2 c1, out Vector2 c2)
        {
            Vector2 d1 = q1 - p1;
            Vector2 d2 = q2 - p2;
            Vector2 r = p1 - p2;
            float a = Dot(d1, d1);
            float e = Dot(d2, d2);
            float f = Dot(d2, r);
            float s;
            float t;
            if (a <= Eps * Eps && e <= Eps * Eps)
            {
                s = 0f;
                t = 0f;
            }
            else if (a <= Eps * Eps)
            {
                s = 0f;
                t = Clamp01(f / e);
            }
            else
            {
                float c = Dot(d1, r);
                if (e <= Eps * Eps)
                {
                    t = 0f;
                    s = Clamp01(-c / a);
                }
                else
                {
                    float b = Dot(d1, d2);
                    float denom = a * e - b * b;
                    s = denom != 0f ? Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f)
                    {
                        t = 0f;
                        s = Clamp01(-c / a);
                    }
                    else if (t > 1f)
                    {
                        t = 1f;
                        s = Clamp01((b - c) / a);
                    }
                }
            }
            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
        }

        /// <summary>Distance between the cores (0 when they overlap) and the nearest points.</summary>
        private static float CoreDistance(Shape2D a, Shape2D b, out Vector2 pa, out Vector2 pb, out bool overlap)
        {
            pa = a.pts[0];
            pb = b.pts[0];
            overlap = false;
            foreach (Vector2 p in b.pts)
            {
                if (a.Contains(p))
                {
                    overlap = true;
                    return 0f;
                }
            }
            foreach (Vector2 p in a.pts)
            {
                if (b.Contains(p))
                {
                    overlap = true;
                    return 0f;
                }
            }
            float best = float.MaxValue;
            for (int i = 0; i < a.EdgeCount; i++)
            {
                Vector2 a0;
                Vector2 a1;
                a.Edge(i, out a0, out a1);
                for (int j = 0; j < b.EdgeCount; j++)
                {
                    Vector2 b0;
                    Vector2 b1;
                    b.Edge(j, out b0, out b1);
                    Vector2 ca;
                    Vector2 cb;
                    ClosestOnSegments(a0, a1, b0, b1, out ca, out cb);
                    float d = (ca - cb).magnitude;
                    if (d < best)
                    {
                        best = d;
                        pa = ca;
                        pb = cb;
                    }
                }
            }
            if (best <= Eps)
            {
                overlap = true;
            }
            return best;
        }

        public static bool Touching(Shape2D a, Shape2D b)
        {
            if (a.pts.Length == 0 || b.pts.Length == 0)
            {
                return false;
            }
            if (a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y)
            {
                return false;
            }
            Vector2 pa;
            Vector2 pb;
            bool overlap;
            return CoreDistance(a, b, out pa, out pb, out overlap) <= a.radius + b.radius;
        }

        /// <summary>Whether the shapes touch; the contact point and the normal pointing from b towards a.</summary>
        public static bool Contact(Shape2D a, Shape2D b, out Vector2 point, out Vector2 normal, out float separation)
        {
            point = Vector2.zero;
            normal = Vector2.zero;
            separation = 0f;
            if (!Touching(a, b))
            {
                return false;
            }
            Vector2 pa;
            Vector2 pb;
            bool overlap;
            float d = CoreDistance(a, b, out pa, out pb, out overlap);
            if (!overlap)
            {
                normal = (pa - pb) / d;
                point = pb + normal * b.radius;
                separation = d - a.radius - b.radius;
                return true;
            }
            // The cores overlap: the normal is the axis of least overlap, turned towards a.
            Vector2 ca = a.Centroid();
            Vector2 cb = b.Centroid();
            List<Vector2> axes = new List<Vector2>();
            a.AddAxes(axes);
            b.AddAxes(axes);
            if ((ca - cb).sqrMagnitude > Eps * Eps)
            {
                axes.Add((ca - cb).normalized);
            }
            if (axes.Count == 0)
            {
                axes.Add(new Vector2(0f, 1f));
            }
            float least = float.MaxValue;
            foreach (Vector2 axis in axes)
            {
                float amin;
                float amax;
                float bmin;
                float bmax;
                a.Project(axis, out amin, out amax);
                b.Project(axis, out bmin, out bmax);
                float depth = Math.Min(amax, bmax) - Math.Max(amin, bmin);
                if (depth < least)
                {
                    least = depth;
                    normal = axis;
                }
            }
            if (Dot(normal, ca - cb) < 0f)
            {
                normal = -normal;
            }
            separation = -least;
            Vector2 sum = Vector2.zero;
            int count = 0;
            foreach (Vector2 p in a.pts)
            {
                if (b.Contains(p))
                {
                    sum += p;
                    count++;
                }
            }
            foreach (Vector2 p in b.pts)
            {
                if (a.Contains(p))
                {
                    sum += p;
                    count++;
                }
            }
            // Corners inside the other shape; else the cores just touch where CoreDistance met them.
            point = count > 0 ? sum / count : (pa + pb) * 0.5f;
            return true;
        }

        private void AddAxes(List<Vector2> axes)
        {
            if (pts.Length < 2)
            {
                return;
            }
            for (int i = 0; i < EdgeCount; i++)
            {
                Vector2 p;
                Vector2 q;
                Edge(i, out p, out q);
                Vector2 e = q - p;
                if (e.sqrMagnitude > Eps * Eps)
                {
                    axes.Add(new Vector2(-e.y, e.x).normalized);
                }
            }
        }

        private void Project(Vector2 axis, out float lo, out float hi)
        {
            lo = float.MaxValue;
            hi = float.MinValue;
            foreach (Vector2 p in pts)
            {
                float v = Dot(p, axis);
                lo = Math.Min(lo, v);
                hi = Math.Max(hi, v);
            }
            lo -= radius;
            hi += radius;
        }

        /// <summary>Where a ray from outside first meets the shape (dir is a unit vector).</summary>
        public bool Raycast(Vector2 origin, Vector2 dir, float maxDistance, out float t, out Vector2 normal)
        {
            t = float.MaxValue;
            normal = Vector2.zero;
            bool hit = false;
            float ht;
            Vector2 hn;
            if (radius > 0f)
            {
                foreach (Vector2 p in pts)
                {
                    if (RayCircle(p, radius, origin, dir, out ht, out hn) && ht < t)
                    {
                        t = ht;
                        normal = hn;
                        hit = true;
                    }
                }
                if (pts.Length >= 2)
                {
                    for (int i = 0; i < EdgeCount; i++)
                    {
                        Vector2 p;
                        Vector2 q;
                        Edge(i, out p, out q);
                        Vector2 e = q - p;
                        if (e.sqrMagnitude <= Eps * Eps)
                        {
                            continue;
                        }
                        Vector2 n = new Vector2(-e.y, e.x).normalized * radius;
                        if (RayPolygon(new[] { p + n, q + n, q - n, p - n }, origin, dir, out ht, out hn) && ht < t)
                        {
                            t = ht;
                            normal = hn;
                            hit = true;
                        }
                    }
                }
            }
            if (pts.Length >= 3 && RayPolygon(pts, origin, dir, out ht, out hn) && ht < t)
            {
                t = ht;
                normal = hn;
                hit = true;
            }
            if (pts.Length == 2 && radius <= 0f && RaySegment(pts[0], pts[1], origin, dir, out ht, out hn) && ht < t)
            {
                t = ht;
                normal = hn;
                hit = true;
            }
            return hit && t <= maxDistance;
        }

        private static bool RayCircle(Vector2 c, float r, Vector2 o, Vector2 d, out float t, out Vector2 n)
        {
            t = 0f;
            n = Vector2.zero;
            Vector2 m = o - c;
            float b = Dot(m, d);
            float cc = Dot(m, m) - r * r;
            if (cc > 0f && b > 0f)
            {
                return false;
            }
            float disc = b * b - cc;
            if (disc < 0f)
            {
                return false;
            }
            t = Math.Max(-b - (float)Math.Sqrt(disc), 0f);
            Vector2 at = o + d * t - c;
            n = at.sqrMagnitude > 0f ? at.normalized : -d;
            return true;
        }

        private static bool RayPolygon(Vector2[] poly, Vector2 o, Vector2 d, out float t, out Vector2 n)
        {
            Vector2 centre = Vector2.zero;
            foreach (Vector2 p in poly)
            {
                centre += p;
            }
            centre /= poly.Length;
            float enter = 0f;
            float leave = float.MaxValue;
            n = -d;
            t = 0f;
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 p = poly[i];
                Vector2 e = poly[(i + 1) % poly.Length] - p;
                if (e.sqrMagnitude <= Eps * Eps)
                {
                    continue;
                }
                Vector2 outward = new Vector2(e.y, -e.x).normalized;
                if (Dot(outward, p + e * 0.5f - centre) < 0f)
                {
                    outward = -outward;
                }
                float num = Dot(outward, p - o);
                float den = Dot(outward, d);
                if (den == 0f)
                {
                    if (num < 0f)
                    {
                        return false;
                    }
                    continue;
                }
                float s = num / den;
                if (den < 0f)
                {
                    if (s > enter)
                    {
                        enter = s;
                        n = outward;
                    }
                }
                else if (s < leave)
                {
                    leave = s;
                }
                if (enter > leave)
                {
                    return false;
                }
            }
            t = enter;
            return true;
        }

        private static bool RaySegment(Vector2 p, Vector2 q, Vector2 o, Vector2 d, out float t, out Vector2 n)
        {
            t = 0f;
            n = Vector2.zero;
            Vector2 e = q - p;
            float den = Cross(d, e);
            if (Math.Abs(den) <= Eps)
            {
                return false;
            }
            Vector2 w = p - o;
            t = Cross(w, e) / den;
            float u = Cross(w, d) / den;
            if (t < 0f || u < 0f || u > 1f)
            {
                return false;
            }
            n = new Vector2(-e.y, e.x).normalized;
            if (Dot(n, d) > 0f)
            {
                n = -n;
            }
            return true;
        }
    }

    #endregion

    #region Joints and effectors (data)

    /// <summary>
    /// In this stub joints only hold data and stop collisions between their two bodies. No
    /// constraint, motor, spring, limit or break force ever acts on the bodies, unlike Unity's
    /// joints.
    /// </summary>
    public class Joint2D : Behaviour
    {
        internal static readonly List<Joint2D> all = new List<Joint2D>();

        [SerializeField] private Rigidbody2D m_ConnectedRigidBody;
        [SerializeField] private bool m_EnableCollision;
        [SerializeField] private float m_BreakForce = float.PositiveInfinity;
        [SerializeField] private float m_BreakTorque = float.PositiveInfinity;

        public Joint2D()
        {
            all.Add(this);
        }

        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }
        public Rigidbody2D connectedBody { get { return m_ConnectedRigidBody; } set { m_ConnectedRigidBody = value; } }

        /// <summary>Whether the two joined bodies still collide with each other.</summary>
        public bool enableCollision { get { return m_EnableCollision; } set { m_EnableCollision = value; } }
        public float breakForce { get { return m_BreakForce; } set { m_BreakForce = value; } }
        public float breakTorque { get { return m_BreakTorque; } set { m_BreakTorque = value; } }

        /// <summary>Body pairs held by an enabled joint that doesn't enable collision: they don't collide.</summary>
        internal static HashSet<long> NoCollisionPairs()
        {
            all.RemoveAll(j => j == null);
            HashSet<long> pairs = new HashSet<long>();
            foreach (Joint2D j in all)
            {
                if (j.m_EnableCollision || !j.enabled || j.gameObject == null || !j.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Rigidbody2D a = j.attachedRigidbody;
                Rigidbody2D b = j.m_ConnectedRigidBody;
                if (a != null && b != null)
                {
                    pairs.Add(Physics2D.Key(a.id, b.id));
                }
            }
            return pairs;
        }
    }

    public class AnchoredJoint2D : Joint2D
    {
        [SerializeField] private Vector2 m_Anchor;
        [SerializeField] private Vector2 m_ConnectedAnchor;
        /// <summary>
        /// This flag is only stored. The connected anchor is never worked out from where the bodies
        /// stand, which Unity does while this is on.
        /// </summary>
        [SerializeField] private bool m_AutoConfigureConnectedAnchor = true;

        public Vector2 anchor { get { return m_Anchor; } set { m_Anchor = value; } }
        public Vector2 connectedAnchor { get { return m_ConnectedAnchor; } set { m_ConnectedAnchor = value; } }
        public bool autoConfigureConnectedAnchor { get { return m_AutoConfigureConnectedAnchor; } set { m_AutoConfigureConnectedAnchor = value; } }
    }

    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }
        public float maxMotorTorque { get; set; }
    }

    public struct JointAngleLimits2D
    {
        public float min { get; set; }
        public float max { get; set; }
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
        [SerializeField] private bool m_UseMotor;
        [SerializeField] private bool m_UseLimits;
        [SerializeField] private JointMotor2D m_Motor;
        [SerializeField] private JointAngleLimits2D m_AngleLimits;

        public bool useMotor { get { return m_UseMotor; } set { m_UseMotor = value; } }
        public bool useLimits { get { return m_UseLimits; } set { m_UseLimits = value; } }
        public JointMotor2D motor { get { return m_Motor; } set { m_Motor = value; } }
        public JointAngleLimits2D limits { get { return m_AngleLimits; } set { m_AngleLimits = value; } }
    }

    public class SpringJoint2D : AnchoredJoint2D
    {
        [SerializeField] private float m_Distance = 1f;
        [SerializeField] private float m_Frequency = 1f;
        [SerializeField] private float m_DampingRatio;

        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public float frequency { get { return m_Frequency; } set { m_Frequency = value; } }
        public float dampingRatio { get { return m_DampingRatio; } set { m_DampingRatio = value; } }
    }

    public class DistanceJoint2D : AnchoredJoint2D
    {
        [SerializeField] private float m_Distance = 1f;
        [SerializeField] private bool m_MaxDistanceOnly;

        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public bool maxDistanceOnly { get { return m_MaxDistanceOnly; } set { m_MaxDistanceOnly = value; } }
    }

    public class Effector2D : Behaviour
    {
    }

    /// <summary>
    /// Its values are only stored. No buoyancy, drag or flow is applied to bodies in its trigger,
    /// as Unity's effector would do.
    /// </summary>
    public class BuoyancyEffector2D : Effector2D
    {
        [SerializeField] private float m_SurfaceLevel;
        [SerializeField] private float m_Density = 2f;

        public float surfaceLevel { get { return m_SurfaceLevel; } set { m_SurfaceLevel = value; } }
        public float density { get { return m_Density; } set { m_Density = value; } }
    }

    #endregion
}

// Plain stand-in for UnityEngine's Physics queries, RaycastHit and Rigidbody (part of the engine this project's scripts run in): ray/sphere casts and overlaps against the enabled colliders of the loaded scenes, trigger messages each FixedUpdate, Rigidbody as data.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public struct RaycastHit
    {
        private Collider m_Collider;
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
        }

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        /// <summary>
        /// This always gives the hit collider's own transform. The engine gives the transform of
        /// the hit Rigidbody when there is one, so for a collider on a child of a Rigidbody the two
        /// differ.
        /// </summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }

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
        /// The transform moves at once. In the engine, MovePosition and MoveRotation take effect
        /// during the next physics step, moving a kinematic body through the space between.
        /// </summary>
        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        // No simulation runs: forces change the stored velocity as one fixed step of them would.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Force:
                    velocity += force / Math.Max(mass, 1E-07f) * Time.fixedDeltaTime;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / Math.Max(mass, 1E-07f);
                    break;
                default:
                    velocity += force;
                    break;
            }
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddForce(new Vector3(x, y, z), mode);
        }
    }

    public class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool autoSimulation { get; set; } = true;

        // ---- queries ----

        private static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if (c == null || c.m_Destroyed || c.gameObject == null)
            {
                return false;
            }
            if ((layerMask & (1 << c.gameObject.layer)) == 0)
            {
                return false;
            }
            if (c.isTrigger)
            {
                return q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            }
            return true;
        }

        private static List<RaycastHit> CastAll(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q, bool sphere, bool includeInitialOverlap)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (ray.direction.sqrMagnitude < 0.5f)
            {
                return hits;
            }
            foreach (Collider c in Collider.s_Active.ToArray())
            {
                if (!Accepts(c, layerMask, q))
                {
                    continue;
                }
                RaycastHit hit;
                bool ok = sphere ? c.SweepSphere(ray, radius, maxDistance, includeInitialOverlap, out hit) : c.RaycastShape(ray, maxDistance, out hit);
                if (ok)
                {
                    hits.Add(hit);
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        private static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(CastAll(ray, 0f, maxDistance, layerMask, queryTriggerInteraction, false, false), out hitInfo);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return CastAll(ray, 0f, maxDistance, layerMask, queryTriggerInteraction, false, false).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return SphereCast(ray, radius, out hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        // Colliders the sphere already overlaps at the start are not reported (as in the engine).
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(CastAll(ray, radius, maxDistance, layerMask, queryTriggerInteraction, true, false), out hitInfo);
        }

        // Colliders overlapping the start sphere come first with distance 0, point zero and normal against the sweep.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCastAll(new Ray(origin, direction), radius, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return CastAll(ray, radius, maxDistance, layerMask, queryTriggerInteraction, true, true).ToArray();
        }

        private static List<Collider> Overlap(Vector3 center, float radius, Bounds box, bool useBox, int layerMask, QueryTriggerInteraction q)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Collider.s_Active.ToArray())
            {
                if (Accepts(c, layerMask, q) && (useBox ? c.OverlapsBox(box) : c.OverlapsSphere(center, radius)))
                {
                    found.Add(c);
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Overlap(position, radius, new Bounds(), false, layerMask, queryTriggerInteraction).ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> found = Overlap(position, radius, new Bounds(), false, layerMask, queryTriggerInteraction);
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++)
            {
                results[i] = found[i];
            }
            return n;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Overlap(position, radius, new Bounds(), false, layerMask, queryTriggerInteraction).Count > 0;
        }

        // The oriented query box is taken as its world axis-aligned box.
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 ax = orientation * new Vector3(halfExtents.x, 0f, 0f);
            Vector3 ay = orientation * new Vector3(0f, halfExtents.y, 0f);
            Vector3 az = orientation * new Vector3(0f, 0f, halfExtents.z);
            Vector3 ext = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return Overlap(center, 0f, new Bounds(center, ext * 2f), true, layerMask, queryTriggerInteraction).ToArray();
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            return OverlapBox(center, halfExtents, Quaternion.identity);
        }

        // ---- trigger messages (run after each FixedUpdate) ----

        private static bool s_Hooked;
        private static readonly HashSet<long> s_PrevPairs = new HashSet<long>();
        private static readonly Dictionary<long, KeyValuePair<Collider, Collider>> s_PairColliders = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Handlers = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static void EnsureHooked()
        {
            if (s_Hooked)
            {
                return;
            }
            s_Hooked = true;
            EngineLoop.AfterFixedUpdate += TriggerPass;
            EngineLoop.ResetHooks += ResetInternal;
        }

        private static void ResetInternal()
        {
            s_PrevPairs.Clear();
            s_PairColliders.Clear();
            Collider.s_Active.Clear();
        }

        private static long PairKey(Collider a, Collider b)
        {
            int ia = a.GetInstanceID();
            int ib = b.GetInstanceID();
            if (ia > ib)
            {
                int t = ia;
                ia = ib;
                ib = t;
            }
            return ((long)ia << 32) ^ (uint)ib;
        }

        private static bool Alive(Collider c)
        {
            return c != null && !c.m_Destroyed && Collider.s_Active.Contains(c);
        }

        // A pair reports when one side is a trigger, at least one side has a Rigidbody, and they do not share one.
        private static void TriggerPass()
        {
            // Only pairs with at least one trigger are looked at. Two solid colliders never get
            // OnCollisionEnter, Stay or Exit here, while the engine sends those collision
            // messages.
            Collider[] all = Collider.s_Active.ToArray();
            int n = all.Length;
            Rigidbody[] bodies = new Rigidbody[n];
            bool[] isSphere = new bool[n];
            Vector3[] centers = new Vector3[n];
            float[] radii = new float[n];
            Bounds[] boxes = new Bounds[n];
            List<int> triggers = new List<int>();
            for (int i = 0; i < n; i++)
            {
                Collider c = all[i];
                bodies[i] = c.attachedRigidbody;
                isSphere[i] = c.GetWorldSphere(out centers[i], out radii[i]);
                boxes[i] = c.ComputeBounds();
                if (c.isTrigger)
                {
                    triggers.Add(i);
                }
            }
            HashSet<long> current = new HashSet<long>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            List<KeyValuePair<Collider, Collider>> stayed = new List<KeyValuePair<Collider, Collider>>();
            // Layers play no part in pairing here, so the physics layer collision matrix does not
            // keep triggers from meeting as it would in the engine.
            foreach (int i in triggers)
            {
                for (int j = 0; j < n; j++)
                {
                    if (j == i || (all[j].isTrigger && j < i))
                    {
                        continue;
                    }
                    if (bodies[i] == null && bodies[j] == null)
                    {
                        continue;
                    }
                    if (bodies[i] != null && (object)bodies[i] == (object)bodies[j])
                    {
                        continue;
                    }
                    if (!boxes[i].Intersects(boxes[j]))
                    {
                        continue;
                    }
                    // Only sphere pairs and sphere-against-box tests go past the bounds check. Any
                    // other pair counts as touching as soon as the world bounds meet, so rotated
                    // boxes, capsules and meshes may report overlaps that the engine's exact
                    // shapes would not.
                    if (isSphere[i] && isSphere[j])
                    {
                        float rr = radii[i] + radii[j];
                        if ((centers[i] - centers[j]).sqrMagnitude > rr * rr)
                        {
                            continue;
                        }
                    }
                    else if (isSphere[i] || isSphere[j])
                    {
                        int s = isSphere[i] ? i : j;
                        int b = isSphere[i] ? j : i;
                        if (boxes[b].SqrDistance(centers[s]) > radii[s] * radii[s])
                        {
                            continue;
                        }
                    }
                    Collider a = all[Math.Min(i, j)];
                    Collider o = all[Math.Max(i, j)];
                    long key = PairKey(a, o);
                    if (!current.Add(key))
                    {
                        continue;
                    }
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, o);
                    if (s_PrevPairs.Contains(key))
                    {
                        stayed.Add(pair);
                    }
                    else
                    {
                        entered.Add(pair);
                        s_PairColliders[key] = pair;
                    }
                }
            }
            List<KeyValuePair<Collider, Collider>> exited = new List<KeyValuePair<Collider, Collider>>();
            foreach (long key in s_PrevPairs)
            {
                if (!current.Contains(key))
                {
                    KeyValuePair<Collider, Collider> pair = s_PairColliders[key];
                    s_PairColliders.Remove(key);
                    if (Alive(pair.Key) && Alive(pair.Value))
                    {
                        exited.Add(pair);
                    }
                }
            }
            s_PrevPairs.Clear();
            s_PrevPairs.UnionWith(current);
            foreach (KeyValuePair<Collider, Collider> p in exited)
            {
                SendPair(p, "OnTriggerExit");
            }
            foreach (KeyValuePair<Collider, Collider> p in entered)
            {
                SendPair(p, "OnTriggerEnter");
            }
            foreach (KeyValuePair<Collider, Collider> p in stayed)
            {
                SendPair(p, "OnTriggerStay");
            }
        }

        private static void SendPair(KeyValuePair<Collider, Collider> p, string message)
        {
            Send(p.Key, p.Value, message);
            Send(p.Value, p.Key, message);
        }

        // Sends to the MonoBehaviours (enabled or not) of the collider's GameObject and of its Rigidbody's GameObject.
        private static void Send(Collider self, Collider other, string message)
        {
            if (self.m_Destroyed || other.m_Destroyed || self.gameObject == null)
            {
                return;
            }
            Deliver(self.gameObject, other, message);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                Deliver(body.gameObject, other, message);
            }
        }

        private static void Deliver(GameObject go, Collider other, string message)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour))
                {
                    continue;
                }
                MethodInfo m = Handler(c.GetType(), message, other);
                if (m == null)
                {
                    continue;
                }
                try
                {
                    m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { other } : null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e, c);
                }
            }
        }

        private static MethodInfo Handler(Type type, string message, Collider other)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, message);
            MethodInfo m;
            if (!s_Handlers.TryGetValue(key, out m))
            {
                m = EngineLoop.FindMethod(type, message, other);
                s_Handlers[key] = m;
            }
            return m;
        }
    }
}

// Plain stand-in for UnityEngine's colliders (part of the engine this project's scripts run in): Sphere/Box/Capsule/Mesh colliders with world shapes (sphere exact, the others as world AABBs) used by Physics queries and trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f;
        public float staticFriction = 0.6f;
        public float bounciness;

        public PhysicMaterial()
        {
        }

        public PhysicMaterial(string name)
        {
            this.name = name;
        }
    }

    public class Collider : Component
    {
        // Colliders that are enabled on active GameObjects of the loaded scenes (kept by OnEnable/OnDisable).
        internal static readonly List<Collider> s_Active = new List<Collider>();

        static Collider()
        {
            Physics.EnsureHooked();
        }

        private bool m_ColliderEnabled = true;

        public bool enabled
        {
            get { return m_ColliderEnabled; }
            set
            {
                if (m_ColliderEnabled == value)
                {
                    return;
                }
                m_ColliderEnabled = value;
                EngineLoop.RefreshComponent(this);
            }
        }

        internal override bool IsEnabledFlag
        {
            get { return m_ColliderEnabled; }
        }

        public bool isTrigger { get; set; }

        public float contactOffset { get; set; } = 0.01f;

        public PhysicMaterial material { get; set; }

        /// <summary>
        /// This getter and setter share one reference with material, while in Unity reading
        /// material hands back a per-collider copy of the shared one, so here a change made through
        /// either property also reaches every collider holding that same material.
        /// </summary>
        public PhysicMaterial sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get { return gameObject != null ? gameObject.GetComponentInParent<Rigidbody>() : null; }
        }

        private void OnEnable()
        {
            if (!s_Active.Contains(this))
            {
                s_Active.Add(this);
            }
        }

        private void OnDisable()
        {
            s_Active.Remove(this);
        }

        // World-space axis-aligned box of the shape.
        public Bounds bounds
        {
            get { return ComputeBounds(); }
        }

        internal virtual Bounds ComputeBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        // True (with the world centre and radius) when the shape is an exact sphere.
        internal virtual bool GetWorldSphere(out Vector3 center, out float radius)
        {
            center = Vector3.zero;
            radius = 0f;
            return false;
        }

        /// <summary>
        /// For boxes, capsules and meshes this clamps to the world AABB, so a rotated box's empty
        /// corners or a capsule's rounded ends give points off the real surface, where Unity
        /// returns the closest point on the actual shape.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c;
            float r;
            if (GetWorldSphere(out c, out r))
            {
                Vector3 d = position - c;
                if (d.sqrMagnitude <= r * r)
                {
                    return position;
                }
                return c + d.normalized * r;
            }
            return ComputeBounds().ClosestPoint(position);
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return ComputeBounds().ClosestPoint(position);
        }

        /// <summary>
        /// Only spheres are hit on their true shape; every other collider is hit on its world AABB,
        /// so a ray can strike the empty corners around a rotated box or a capsule that Unity's
        /// exact shapes would let pass.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return RaycastShape(ray, maxDistance, out hitInfo);
        }

        // A ray that starts inside the shape does not hit it.
        internal bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 c;
            float r;
            float t;
            Vector3 normal;
            if (GetWorldSphere(out c, out r))
            {
                if (!RaySphere(ray.origin, ray.direction, c, r, out t) || t > maxDistance)
                {
                    return false;
                }
                Vector3 p = ray.GetPoint(t);
                normal = (p - c).normalized;
                hit = new RaycastHit(this, p, normal, t);
                return true;
            }
            Bounds b = ComputeBounds();
            if (!RayBox(ray.origin, ray.direction, b.min, b.max, out t, out normal) || t > maxDistance)
            {
                return false;
            }
            hit = new RaycastHit(this, ray.GetPoint(t), normal, t);
            return true;
        }

        // Sweeps a sphere along the ray; a sphere already overlapping the shape at the start gives distance 0 when allowed.
        internal bool SweepSphere(Ray ray, float radius, float maxDistance, bool includeInitialOverlap, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (OverlapsSphere(ray.origin, radius))
            {
                if (!includeInitialOverlap)
                {
                    return false;
                }
                hit = new RaycastHit(this, Vector3.zero, -ray.direction, 0f);
                return true;
            }
            Vector3 c;
            float r;
            float t;
            Vector3 normal;
            if (GetWorldSphere(out c, out r))
            {
                if (!RaySphere(ray.origin, ray.direction, c, r + radius, out t) || t > maxDistance)
                {
                    return false;
                }
                normal = (ray.GetPoint(t) - c).normalized;
                hit = new RaycastHit(this, c + normal * r, normal, t);
                return true;
            }
            Bounds b = ComputeBounds();
            Vector3 grow = new Vector3(radius, radius, radius);
            if (!RayBox(ray.origin, ray.direction, b.min - grow, b.max + grow, out t, out normal) || t > maxDistance)
            {
                return false;
            }
            hit = new RaycastHit(this, b.ClosestPoint(ray.GetPoint(t)), normal, t);
            return true;
        }

        internal bool OverlapsSphere(Vector3 center, float radius)
        {
            Vector3 c;
            float r;
            if (GetWorldSphere(out c, out r))
            {
                return (c - center).sqrMagnitude <= (r + radius) * (r + radius);
            }
            return ComputeBounds().SqrDistance(center) <= radius * radius;
        }

        internal bool OverlapsBox(Bounds box)
        {
            Vector3 c;
            float r;
            if (GetWorldSphere(out c, out r))
            {
                return box.SqrDistance(c) <= r * r;
            }
            return ComputeBounds().Intersects(box);
        }

        // Entry distance of a ray into a sphere; false when it misses, points away, or starts inside.
        internal static bool RaySphere(Vector3 origin, Vector3 dir, Vector3 center, float radius, out float t)
        {
            t = 0f;
            Vector3 m = origin - center;
            float c = Vector3.Dot(m, m) - radius * radius;
            if (c <= 0f)
            {
                return false;
            }
            float b = Vector3.Dot(m, dir);
            if (b > 0f)
            {
                return false;
            }
            float disc = b * b - c;
            if (disc < 0f)
            {
                return false;
            }
            t = -b - (float)Math.Sqrt(disc);
            return t >= 0f;
        }

        // Slab test with the entry face's normal; false when it misses or starts inside.
        internal static bool RayBox(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1E-12f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - origin[i]) / dir[i];
                float t2 = (max[i] - origin[i]) / dir[i];
                float s = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    s = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                    sign = s;
                }
                if (t2 < tMax)
                {
                    tMax = t2;
                }
                if (tMin > tMax)
                {
                    return false;
                }
            }
            if (axis < 0 || tMin < 0f)
            {
                return false;
            }
            t = tMin;
            normal[axis] = sign;
            return true;
        }

        // World AABB of a local box (centre, size) under the transform's rotation and scale.
        internal static Bounds WorldBox(Transform t, Vector3 localCenter, Vector3 localSize)
        {
            Vector3 half = localSize * 0.5f;
            Vector3 ax = t.TransformVector(new Vector3(half.x, 0f, 0f));
            Vector3 ay = t.TransformVector(new Vector3(0f, half.y, 0f));
            Vector3 az = t.TransformVector(new Vector3(0f, 0f, half.z));
            Vector3 ext = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(t.TransformPoint(localCenter), ext * 2f);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool GetWorldSphere(out Vector3 worldCenter, out float worldRadius)
        {
            Vector3 s = transform.lossyScale;
            worldCenter = transform.TransformPoint(center);
            worldRadius = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return true;
        }

        internal override Bounds ComputeBounds()
        {
            Vector3 c;
            float r;
            GetWorldSphere(out c, out r);
            return new Bounds(c, new Vector3(r, r, r) * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds ComputeBounds()
        {
            return WorldBox(transform, center, size);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        // Axis of the capsule: 0 = X, 1 = Y, 2 = Z.
        public int direction { get; set; } = 1;

        internal override Bounds ComputeBounds()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            int axis = Mathf.Clamp(direction, 0, 2);
            float radiusScale = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (i != axis)
                {
                    radiusScale = Math.Max(radiusScale, s[i]);
                }
            }
            float worldRadius = radius * radiusScale;
            float halfLength = Math.Max(height * s[axis] * 0.5f, worldRadius);
            Vector3 half = new Vector3(worldRadius, worldRadius, worldRadius);
            half[axis] = halfLength;
            Quaternion rot = t.rotation;
            Vector3 ax = rot * new Vector3(half.x, 0f, 0f);
            Vector3 ay = rot * new Vector3(0f, half.y, 0f);
            Vector3 az = rot * new Vector3(0f, 0f, half.z);
            Vector3 ext = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(t.TransformPoint(center), ext * 2f);
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }

        // Without a mesh the shape is a unit box around the transform.
        internal override Bounds ComputeBounds()
        {
            if (sharedMesh != null)
            {
                Bounds local = sharedMesh.bounds;
                return WorldBox(transform, local.center, local.size);
            }
            return WorldBox(transform, Vector3.zero, Vector3.one);
        }
    }
}

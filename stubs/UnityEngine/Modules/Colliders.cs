// Stand-in for the Unity engine (plain replacement; Unity cannot run here).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        // World axis-aligned bounds.
        public Bounds bounds => WorldBounds();
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody>(); if (rb != null) return rb; }
                return null;
            }
        }

        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);
        // Cast of a sphere of radius r (0: a ray) along unit d from o: distance t and the surface normal n.
        internal virtual bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 n) { t = 0f; n = Vector3.zero; return false; }

        // Axis-aligned box around a local box (center, size) placed by the transform.
        internal static Bounds BoxBounds(Transform tr, Vector3 center, Vector3 size)
        {
            Vector3 s = tr.lossyScale, e = Vector3.zero;
            Vector3[] axes = { tr.right * (size.x * s.x * 0.5f), tr.up * (size.y * s.y * 0.5f), tr.forward * (size.z * s.z * 0.5f) };
            foreach (var a in axes) e += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
            return new Bounds(tr.TransformPoint(center), e * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds() => BoxBounds(transform, center, size);

        // Slab test in the box's own axes (the box grown by r for a sphere cast).
        internal override bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 n)
        {
            Transform tr = transform;
            Vector3 s = tr.lossyScale, p = o - tr.TransformPoint(center);
            Vector3[] axes = { tr.right, tr.up, tr.forward };
            float near = float.MinValue, far = float.MaxValue;
            n = Vector3.zero; t = 0f;
            for (int i = 0; i < 3; i++)
            {
                // Growing each half-width by r turns the swept shape into a box with square edges
                // and corners, so a sphere cast passing near an edge or corner can hit here where
                // Unity's rounded sweep would miss.
                float h = Math.Abs(size[i] * s[i]) * 0.5f + r, po = Vector3.Dot(p, axes[i]), dd = Vector3.Dot(d, axes[i]);
                if (Math.Abs(dd) < 1e-8f) { if (Math.Abs(po) > h) return false; continue; }
                float t1 = (-h - po) / dd, t2 = (h - po) / dd;
                if (Math.Min(t1, t2) > near) { near = Math.Min(t1, t2); n = dd > 0f ? -axes[i] : axes[i]; }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            t = near;
            return near >= 0f && near <= far;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal override Bounds WorldBounds() => new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius));

        internal override bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 n)
        {
            Vector3 c = WorldCenter, oc = o - c;
            float R = WorldRadius + r, b = Vector3.Dot(oc, d), q = Vector3.Dot(oc, oc) - R * R, disc = b * b - q;
            t = -b - (float)Math.Sqrt(Math.Max(disc, 0f));
            n = (o + d * t - c).normalized;
            return q >= 0f && disc >= 0f && t >= 0f;
        }
    }
}

// Stand-in for the Unity engine (plain replacement; Unity cannot run here).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, VelocityChange = 2 }
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1 }

    public struct RaycastHit
    {
        internal Vector3 m_point, m_normal;
        internal float m_distance;
        internal Collider m_collider;
        public Vector3 point => m_point;
        public Vector3 normal => m_normal;
        public Collider collider => m_collider;
    }

    public class Collision
    {
        internal Vector3 m_impulse;
        internal Collider m_collider;
        public Vector3 impulse => m_impulse;
        public Collider collider => m_collider;
        public GameObject gameObject => m_collider.gameObject;
    }

    public struct LayerMask
    {
        // Layer names; Engine.SetLayerName writes them here.
        internal static string[] s_names = new string[32];
        int m_mask;
        static LayerMask() { Engine.OnReset += () => Array.Clear(s_names, 0, s_names.Length); }
        public static implicit operator int(LayerMask mask) => mask.m_mask;
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_mask = intVal; return m; }
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public class Rigidbody : Component
    {
        internal Vector3 m_velocity, m_accel, m_hitVelocity;
        internal float m_still;
        internal bool m_sleeping, m_kinematic;

        public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; WakeUp(); } }
        /// <summary>
        /// Only stored: Step never rotates a body. In Unity, angular velocity turns the body on
        /// every physics step.
        /// </summary>
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get { return m_kinematic; } set { if (m_kinematic && !value) WakeUp(); m_kinematic = value; } }
        /// <summary>
        /// Only stored and has no effect here. In Unity, Interpolate smooths the drawn transform
        /// between physics steps.
        /// </summary>
        public RigidbodyInterpolation interpolation { get; set; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (m_kinematic) return;
            if (mode == ForceMode.Force) m_accel += force / mass;
            else m_velocity += force;
            WakeUp();
        }
        public void Sleep() { m_sleeping = true; m_velocity = m_accel = Vector3.zero; }
        public void WakeUp() { m_sleeping = false; m_still = 0f; }
        public bool IsSleeping() => m_sleeping;
    }

    // Plain physics: gravity, forces, drag and sleeping; bodies are pushed out of static colliders along the
    // smallest axis of their bounds; trigger and collision messages when contacts begin (and triggers end).
    public class Physics
    {
        const float TouchSlack = 0.01f, SleepSpeed = 0.1f, SleepTime = 0.3f, Friction = 0.6f;
        const SendMessageOptions Opt = SendMessageOptions.DontRequireReceiver;
        static readonly HashSet<(Collider, Collider)> s_ignored = new HashSet<(Collider, Collider)>(),
            s_triggers = new HashSet<(Collider, Collider)>(), s_contacts = new HashSet<(Collider, Collider)>();

        static Physics() { Engine.OnReset += () => { s_ignored.Clear(); s_triggers.Clear(); s_contacts.Clear(); }; }

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static void IgnoreCollision(Collider collider1, Collider collider2) { s_ignored.Add(Key(collider1, collider2)); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, layerMask);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(ray.origin, ray.direction, radius, out hitInfo, maxDistance, layerMask);

        // Nearest hit on the masked layers; triggers are hit too (Unity's default); a shape the cast starts in is skipped.
        static bool Cast(Vector3 o, Vector3 d, float r, out RaycastHit hit, float max, int mask)
        {
            hit = default(RaycastHit);
            d = d.normalized;
            bool any = false;
            foreach (var c in Engine.AllComponents<Collider>())
            {
                if (!c.enabled || (mask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Cast(o, d, r, out float t, out Vector3 n) && t <= max && (!any || t < hit.m_distance))
                {
                    any = true;
                    hit = new RaycastHit { m_point = o + d * t - n * r, m_normal = n, m_distance = t, m_collider = c };
                }
            }
            return any;
        }

        static (Collider, Collider) Key(Collider a, Collider b) => RuntimeHelpers.GetHashCode(a) <= RuntimeHelpers.GetHashCode(b) ? (a, b) : (b, a);

        internal static void Step(float dt)
        {
            var all = new List<Collider>();
            var owner = new List<Rigidbody>();
            var statics = new List<(Collider c, Bounds b)>();
            foreach (var c in Engine.AllComponents<Collider>())
            {
                if (!c.enabled) continue;
                var rb = c.attachedRigidbody;
                all.Add(c); owner.Add(rb);
                if (rb == null && !c.isTrigger) statics.Add((c, c.bounds));
            }

            // Move the awake dynamic bodies, then place them parents first (a child body keeps its own pose).
            var moved = new List<(Rigidbody rb, Vector3 to, int depth)>();
            foreach (var rb in Engine.AllComponents<Rigidbody>())
            {
                rb.m_hitVelocity = Vector3.zero;
                if (rb.m_kinematic || rb.m_sleeping) continue;
                Vector3 v = rb.m_velocity + rb.m_accel * dt;
                rb.m_accel = Vector3.zero;
                if (rb.useGravity) v += gravity * dt;
                v *= 1f / (1f + rb.drag * dt);
                rb.m_hitVelocity = v;
                Vector3 delta = v * dt;
                for (int i = 0; i < all.Count; i++)
                {
                    if (owner[i] != rb || all[i].isTrigger) continue;
                    Bounds b = all[i].bounds;
                    // Only enabled, non-trigger colliders with no rigidbody block motion. A body
                    // passes straight through other bodies, kinematic ones included, and at most
                    // gets OnCollisionEnter. Unity pushes dynamic bodies apart.
                    foreach (var s in statics)
                    {
                        if (s_ignored.Contains(Key(all[i], s.c))) continue;
                        // Push-out compares world axis-aligned bounds, so a rotated box or a
                        // sphere is treated as its enclosing box and a body can stop short of the
                        // real surface. Unity resolves the actual shapes.
                        if (!Overlap(new Bounds(b.center + delta, b.size), s.b, 0f, out Vector3 n, out float depth)) continue;
                        delta += n * depth;
                        float vn = Vector3.Dot(v, n);
                        // Contacts never bounce and use one fixed friction. With v (3,-5,0) on a
                        // floor, vn is -5 and f is 3, so the body stops. Unity takes both values
                        // from the colliders' physic materials.
                        if (vn >= 0f) continue;
                        v -= n * vn;
                        float speed = v.magnitude, f = -vn * Friction;
                        v = speed > f ? v * ((speed - f) / speed) : Vector3.zero;
                    }
                }
                rb.m_velocity = v;
                // Sleep here means speed below SleepSpeed for SleepTime seconds. Unity instead
                // compares mass-normalized kinetic energy with the body's sleepThreshold.
                if (v.sqrMagnitude < SleepSpeed * SleepSpeed) { if ((rb.m_still += dt) >= SleepTime) rb.Sleep(); }
                else rb.m_still = 0f;
                int depthInTree = 0;
                for (var t = rb.transform.parent; t != null; t = t.parent) depthInTree++;
                moved.Add((rb, rb.transform.position + delta, depthInTree));
            }
            moved.Sort((x, y) => x.depth.CompareTo(y.depth));
            foreach (var m in moved) m.rb.transform.position = m.to;

            // Contacts: pairs with at least one rigidbody; triggers need any rigidbody, collisions a dynamic one.
            var bounds = new Bounds[all.Count];
            for (int i = 0; i < all.Count; i++) bounds[i] = all[i].bounds;
            var triggers = new HashSet<(Collider, Collider)>();
            var contacts = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                Rigidbody ra = owner[i];
                if (ra == null) continue;
                for (int j = 0; j < all.Count; j++)
                {
                    Rigidbody rb = owner[j];
                    if (i == j || (object)ra == rb || (rb != null && j < i)) continue;
                    Collider a = all[i], b = all[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && ra.m_kinematic && (rb == null || rb.m_kinematic)) continue;
                    var key = Key(a, b);
                    // Box pairs touch when their bounds do, even if the rotated boxes themselves
                    // do not. Only spheres get the closer Near test.
                    if (s_ignored.Contains(key) || !Overlap(bounds[i], bounds[j], TouchSlack, out Vector3 n, out _) || !Near(a, bounds[i], b, bounds[j])) continue;
                    if (trigger)
                    {
                        triggers.Add(key);
                        if (!s_triggers.Contains(key)) { Send(a, ra, "OnTriggerEnter", b); Send(b, rb, "OnTriggerEnter", a); }
                        continue;
                    }
                    contacts.Add(key);
                    if (s_contacts.Contains(key)) continue;
                    Vector3 rel = ra.m_hitVelocity - (rb != null ? rb.m_hitVelocity : Vector3.zero);
                    float inv = (ra.m_kinematic ? 0f : 1f / ra.mass) + (rb == null || rb.m_kinematic ? 0f : 1f / rb.mass);
                    Vector3 impulse = n * (Math.Abs(Vector3.Dot(rel, n)) / inv);
                    Send(a, ra, "OnCollisionEnter", new Collision { m_impulse = impulse, m_collider = b });
                    Send(b, rb, "OnCollisionEnter", new Collision { m_impulse = impulse, m_collider = a });
                }
            }
            // A trigger pair that stopped overlapping exits; a pair whose collider went away (destroyed, disabled,
            // inactive) is just dropped.
            foreach (var key in s_triggers)
                if (!triggers.Contains(key) && Alive(key.Item1) && Alive(key.Item2))
                {
                    Send(key.Item1, key.Item1.attachedRigidbody, "OnTriggerExit", key.Item2);
                    Send(key.Item2, key.Item2.attachedRigidbody, "OnTriggerExit", key.Item1);
                }
            s_triggers.Clear(); s_triggers.UnionWith(triggers);
            s_contacts.Clear(); s_contacts.UnionWith(contacts);
        }

        static bool Alive(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        // A handler may have deactivated either side earlier in this step: Unity sends it nothing more.
        static void Send(Collider c, Rigidbody rb, string message, object arg)
        {
            if (!Alive(c) || !Alive(arg as Collider ?? ((Collision)arg).collider)) return;
            c.gameObject.SendMessage(message, arg, Opt);
            if (rb != null && rb.gameObject != c.gameObject) rb.gameObject.SendMessage(message, arg, Opt);
        }

        // Boxes overlap (by more than -slack on every axis); n points out of b along the axis where a is nearest
        // to getting clear (not the overlap's width: a bone lying within the ground's depth would stay inside).
        static bool Overlap(Bounds a, Bounds b, float slack, out Vector3 n, out float depth)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            n = Vector3.zero; depth = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float down = amax[i] - bmin[i], up = bmax[i] - amin[i], d = Math.Min(down, up);
                if (d <= -slack || (slack == 0f && d <= 0f)) return false;
                if (d < depth) { depth = d; n = Vector3.zero; n[i] = down < up ? -1f : 1f; }
            }
            return true;
        }

        // With a sphere involved, the sphere must reach the other shape (bounds of a box, or the other sphere).
        static bool Near(Collider a, Bounds ba, Collider b, Bounds bb)
        {
            if (!(a is SphereCollider)) { if (!(b is SphereCollider)) return true; var t = a; a = b; b = t; bb = ba; }
            var s = (SphereCollider)a;
            Vector3 c = s.WorldCenter, p;
            if (b is SphereCollider o) { Vector3 oc = o.WorldCenter; p = oc + (c - oc).normalized * Math.Min(o.WorldRadius, Vector3.Distance(c, oc)); }
            else p = Vector3.Max(bb.min, Vector3.Min(bb.max, c));
            float r = s.WorldRadius + TouchSlack;
            return (p - c).sqrMagnitude <= r * r;
        }
    }
}

// Stand-in for the Unity engine (plain replacement; Unity cannot run here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A blank placeholder renderer: localBounds (default a unit cube) placed by the transform.
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Bounds localBounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
        public Bounds bounds => Collider.BoxBounds(transform, localBounds.center, localBounds.size);
    }

    public class SkinnedMeshRenderer : Renderer { }

    // Perspective camera looking along its transform's forward; the screen is Screen.width x Screen.height.
    public sealed class Camera : Behaviour
    {
        static Camera s_main;
        internal static readonly HashSet<Renderer> s_visible = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);

        static Camera() { Engine.OnReset += () => { s_main = null; s_visible.Clear(); }; }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public float aspect => (float)Screen.width / Screen.height;
        internal float TanHalfFov => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // The first enabled live camera whose object is tagged "MainCamera".
        public static Camera main
        {
            get
            {
                if (s_main != null && s_main.enabled && s_main.gameObject.activeInHierarchy && s_main.CompareTag("MainCamera")) return s_main;
                s_main = null;
                foreach (var c in Engine.AllComponents<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return s_main = c;
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            float z = Vector3.Dot(d, t.forward), k = z * TanHalfFov;
            return new Vector3((Vector3.Dot(d, t.right) / (k * aspect) + 1f) * 0.5f * Screen.width, (Vector3.Dot(d, t.up) / k + 1f) * 0.5f * Screen.height, z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float k = position.z * TanHalfFov;
            return t.position + t.right * ((position.x / Screen.width * 2f - 1f) * k * aspect)
                + t.up * ((position.y / Screen.height * 2f - 1f) * k) + t.forward * position.z;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            position.z = nearClipPlane;
            Vector3 p = ScreenToWorldPoint(position);
            return new Ray(p, p - transform.position);
        }

        // After LateUpdate: renderers whose bounds enter / leave the main camera's view (on its culling mask) get
        // OnBecameVisible / OnBecameInvisible; one that went inactive or was disabled also gets OnBecameInvisible.
        internal static void UpdateVisibility()
        {
            Camera cam = main;
            Plane[] planes = cam != null ? GeometryUtility.CalculateFrustumPlanes(cam) : null;
            var now = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);
            if (cam != null)
                foreach (var r in Engine.AllComponents<Renderer>())
                    if (r.enabled && (cam.cullingMask & (1 << r.gameObject.layer)) != 0 && GeometryUtility.TestPlanesAABB(planes, r.bounds)) now.Add(r);
            var left = new List<Renderer>();
            var came = new List<Renderer>();
            foreach (var r in s_visible) if (!now.Contains(r) && r != null) left.Add(r);
            foreach (var r in now) if (!s_visible.Contains(r)) came.Add(r);
            s_visible.Clear(); s_visible.UnionWith(now);
            // A renderer that left by being deactivated still hears of it, so not through SendMessage.
            foreach (var r in left) Tell(r.gameObject, "OnBecameInvisible");
            foreach (var r in came) Tell(r.gameObject, "OnBecameVisible");
        }

        static void Tell(GameObject go, string message)
        {
            foreach (var c in go.m_comps.ToArray()) if (c is MonoBehaviour mb && !mb.m_destroyed) Engine.Send(mb, message);
        }
    }

    public sealed class GeometryUtility
    {
        // Left, right, bottom, top, near, far; normals point into the view.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position, r = t.right, u = t.up, f = t.forward;
            float ty = camera.TanHalfFov, tx = ty * camera.aspect;
            return new[] { new Plane(r + f * tx, p), new Plane(f * tx - r, p), new Plane(u + f * ty, p), new Plane(f * ty - u, p),
                new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane) };
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center, e = bounds.extents;
            foreach (var pl in planes)
            {
                Vector3 n = pl.normal;
                if (Vector3.Dot(n, c) + Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z + pl.distance < 0f) return false;
            }
            return true;
        }
    }
}

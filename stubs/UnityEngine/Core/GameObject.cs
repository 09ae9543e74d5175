// Stand-in for the Unity engine (plain replacement; Unity cannot run here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_comps = new List<Component>();
        internal bool m_active = true, m_asset;
        readonly Transform m_transform;
        [ThreadStatic] internal static GameObject s_adding;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            m_name = name;
            m_transform = (Transform)Create(typeof(Transform));
            Engine.s_objects.Add(this);
        }

        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is accepted, unlike Unity, which refuses a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_active;
        public bool activeInHierarchy { get { for (var t = m_transform; t != null; t = t.m_parent) if (!t.m_go.m_active) return false; return true; } }
        // Live: not destroyed, active in hierarchy and not part of an asset (prefab).
        internal bool Live { get { for (var t = m_transform; t != null; t = t.m_parent) { var g = t.m_go; if (!g.m_active || g.m_asset || g.m_destroyed) return false; } return true; } }

        internal bool IsAsset { get { for (var t = m_transform; t != null; t = t.m_parent) if (t.m_go.m_asset) return true; return false; } }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            m_active = value;
            Engine.SyncTree(this);
        }

        internal Component Create(Type type)
        {
            var prev = s_adding; s_adding = this;
            try
            {
                var c = (Component)Activator.CreateInstance(type, true);
                c.m_go = this;
                m_comps.Add(c);
                if (c is MonoBehaviour mb) Engine.s_behaviours.Add(mb);
                return c;
            }
            finally { s_adding = prev; }
        }

        /// <summary>
        /// Any Component type is created and added with no check, unlike Unity, which refuses a
        /// second Transform and also adds the components named by RequireComponent. Awake and
        /// OnEnable still run at once through Engine.Sync when the object is live.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            var c = Create(componentType);
            if (c is MonoBehaviour mb) Engine.Sync(mb);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal List<Component> Collect(Type type, bool children, bool includeInactive, bool first)
        {
            var list = new List<Component>();
            if (includeInactive || !children || activeInHierarchy) Collect(type, children, includeInactive, first, list);
            return list;
        }
        void Collect(Type type, bool children, bool includeInactive, bool first, List<Component> list)
        {
            foreach (var c in m_comps)
                if (type.IsInstanceOfType(c)) { list.Add(c); if (first) return; }
            if (!children) return;
            foreach (var t in m_transform.m_children)
            {
                if (!includeInactive && !t.m_go.m_active) continue;
                t.m_go.Collect(type, true, includeInactive, first, list);
                if (first && list.Count > 0) return;
            }
        }
        internal static T[] Cast<T>(List<Component> list) => list.Select(c => (T)(object)c).ToArray();

        public Component GetComponent(Type type) => Collect(type, false, true, true).FirstOrDefault();
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => Cast<T>(Collect(typeof(T), false, true, false));
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)Collect(typeof(T), true, includeInactive, true).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Cast<T>(Collect(typeof(T), true, includeInactive, false));
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Collect(type, true, includeInactive, false).ToArray();

        public bool CompareTag(string tag) => this.tag == tag;
        /// <summary>
        /// Any tag string is accepted and an unknown one gives null, unlike Unity, which throws for
        /// a tag that is not defined in its tag manager; objects that are inactive, destroyed or
        /// part of a prefab are skipped.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.s_objects.FirstOrDefault(g => g.tag == tag && g.Live);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // As in Unity, an inactive object gets no messages.
            if (m_destroyed || IsAsset || !activeInHierarchy) return;
            bool any = false;
            foreach (var c in m_comps.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed) any |= Engine.Send(mb, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject m_go = GameObject.s_adding;

        public GameObject gameObject => m_go;
        public Transform transform => m_go.transform;
        public string tag { get { return m_go.tag; } set { m_go.tag = value; } }
        public bool CompareTag(string tag) => m_go.CompareTag(tag);

        public Component GetComponent(Type type) => m_go.GetComponent(type);
        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T[] GetComponents<T>() => m_go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_go.GetComponentsInChildren(type, includeInactive);

        public void SendMessage(string methodName, SendMessageOptions options) => m_go.SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set { if (m_enabled == value) return; m_enabled = value; if (this is MonoBehaviour mb) Engine.Sync(mb); }
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}

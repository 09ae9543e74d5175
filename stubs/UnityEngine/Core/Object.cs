// Stand-in for the Unity engine (plain replacement; Unity cannot run here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal string m_name = "";
        internal bool m_destroyed;

        public string name
        {
            get { return this is Component c ? c.m_go.m_name : m_name; }
            set { if (this is Component c) c.m_go.m_name = value; else m_name = value; }
        }

        static bool Dead(Object o) => (object)o == null || o.m_destroyed;
        public static bool operator ==(Object x, Object y) => Dead(x) || Dead(y) ? Dead(x) && Dead(y) : ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !Dead(exists);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && Dead(this);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj)
        {
            if (!Dead(obj) && !Engine.s_toDestroy.Contains(obj)) Engine.s_toDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj) { if (!Dead(obj)) Engine.DestroyNow(obj); }
        /// <summary>
        /// An empty body: Unity marks the object to survive scene loads, while here the call has no
        /// effect.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.s_objects.ToArray())
            {
                if (!go.Live) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (var c in go.m_comps) if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => new Cloner().Run(original, null, position, rotation);
        public static Object Instantiate(Object original, Transform parent) => new Cloner().Run(original, parent, null, null);
        public static Object Instantiate(Object original) => new Cloner().Run(original, null, null, null);

        // Clones a hierarchy as Unity does: fresh components (initializers run), then the serialized fields
        // are copied, with references into the copied hierarchy pointed at the copies.
        sealed class Cloner
        {
            readonly Dictionary<object, object> m_map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            static readonly object Skip = new object();

            public Object Run(Object original, Transform parent, Vector3? pos, Quaternion? rot)
            {
                // Anything that is neither a GameObject nor a Component is handed back as the same
                // instance, not copied, where Unity's Instantiate gives a new copy of such an
                // object, for example a ScriptableObject.
                if (!(original is GameObject) && !(original is Component)) return original;
                var src = original as GameObject ?? ((Component)original).m_go;
                var root = CloneGo(src);
                root.m_name = src.m_name + "(Clone)";
                var rt = root.transform;
                if (parent == null) { rt.m_lp = pos ?? src.transform.position; rt.m_lr = rot ?? src.transform.rotation; }
                root.m_active = false;
                foreach (var pair in new List<KeyValuePair<object, object>>(m_map))
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, 0);
                if (parent != null) rt.SetParentRaw(parent);
                root.m_active = src.m_active;
                Engine.SyncTree(root);
                return (Object)m_map[original];
            }

            GameObject CloneGo(GameObject src)
            {
                var go = new GameObject(src.m_name) { tag = src.tag, layer = src.layer, isStatic = src.isStatic, m_active = src.m_active };
                m_map[src] = go;
                Transform st = src.transform, t = go.transform;
                m_map[st] = t;
                t.m_lp = st.m_lp; t.m_lr = st.m_lr; t.m_ls = st.m_ls;
                foreach (var c in src.m_comps)
                {
                    if (c is Transform) continue;
                    var copy = go.Create(c.GetType());
                    if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                    m_map[c] = copy;
                }
                foreach (var ch in st.m_children) CloneGo(ch.m_go).transform.SetParentRaw(t);
                return go;
            }

            // Unity's rule, plus: the stand-ins' own types (this assembly) keep all their state.
            static bool Serialized(FieldInfo f, bool stub) =>
                !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && (stub || f.IsPublic || f.IsDefined(typeof(SerializeField), false));

            void CopyFields(object from, object to, int depth)
            {
                for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                {
                    bool stub = t.Assembly == typeof(Object).Assembly;
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!Serialized(f, stub)) continue;
                        object old = f.GetValue(from), v = Copy(old, depth, stub);
                        if (v != Skip) f.SetValue(to, v);
                        else if (stub) f.SetValue(to, old);
                    }
                }
            }

            // Skip: a type Unity does not serialize (the stand-ins' own fields then share the value).
            object Copy(object v, int depth, bool stub)
            {
                // A null is copied as null here, while Unity's serializer gives a null field of a
                // serializable class, array or List type a new empty value in the copy.
                if (v == null || v is string || v.GetType().IsValueType) return v;
                if (v is Object o) return m_map.TryGetValue(o, out var m) ? m : o;
                var type = v.GetType();
                if (v is Array a)
                {
                    var r = Array.CreateInstance(type.GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) { var e = Copy(a.GetValue(i), depth, stub); r.SetValue(e == Skip ? (stub ? a.GetValue(i) : null) : e, i); }
                    return r;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var r = (IList)Activator.CreateInstance(type);
                    foreach (var x in (IList)v) { var e = Copy(x, depth, stub); r.Add(e == Skip ? (stub ? x : null) : e); }
                    return r;
                }
                if (depth < 8 && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
                {
                    var r = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                    CopyFields(v, r, depth + 1);
                    return r;
                }
                return Skip;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}

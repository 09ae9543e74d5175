// Stand-in for the Unity engine (plain replacement; Unity cannot run here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Host API of the stand-in: runs Unity's frame loop and life cycle for the player and the tests.
    public static class Engine
    {
        public static event Action OnReset;
        public static event Action<string> OnLog;
        public static bool Quiet, QuitRequested;
        public static string PrefsPath = Environment.GetEnvironmentVariable("UNITY_PREFS_PATH") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_routines = new List<Coroutine>();
        internal static readonly List<Invocation> s_invokes = new List<Invocation>();
        internal static readonly List<Object> s_toDestroy = new List<Object>();
        internal static readonly List<KeyValuePair<string, Object>> s_prefabs = new List<KeyValuePair<string, Object>>();
        static readonly Dictionary<(Type, string), (MethodInfo, int)> s_methods = new Dictionary<(Type, string), (MethodInfo, int)>();
        static double s_fixedAcc;

        internal sealed class Invocation { public MonoBehaviour mb; public string name; public double due; }

        public static void Reset()
        {
            foreach (var go in s_objects) { go.m_destroyed = true; foreach (var c in go.m_comps) c.m_destroyed = true; }
            s_objects.Clear(); s_behaviours.Clear(); s_routines.Clear(); s_invokes.Clear(); s_toDestroy.Clear(); s_prefabs.Clear();
            Input.s_pending.Clear(); Input.s_down.Clear(); Input.acceleration = Vector3.zero;
            Time.Reset(); s_fixedAcc = 0;
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
            PlayerPrefs.s_values = null;
            QuitRequested = false;
            OnReset?.Invoke();
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Frame()
        {
            Time.Advance();
            Input.s_down.Clear(); Input.s_down.UnionWith(Input.s_pending); Input.s_pending.Clear();
            for (bool any = true; any;)
            {
                any = false;
                foreach (var mb in s_behaviours.ToArray())
                    if (!mb.m_started && mb.m_inEffect) { mb.m_started = any = true; Send(mb, "Start"); }
            }
            s_fixedAcc += Time.deltaTime;
            // No cap limits the number of fixed steps per frame, unlike Unity, whose
            // maximumDeltaTime bounds the time fed to them; here each frame adds 1/60 s times
            // timeScale, so a large timeScale runs many steps in one frame.
            while (s_fixedAcc >= Time.fixedDeltaTime - 1e-6)
            {
                s_fixedAcc -= Time.fixedDeltaTime;
                Time.BeginFixed();
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                RunRoutines(1);
                Time.s_inFixed = false;
            }
            Broadcast("Update");
            foreach (var inv in s_invokes.Where(i => i.due <= Time.time + 1e-6).OrderBy(i => i.due).ToArray())
                if (s_invokes.Remove(inv) && !inv.mb.m_destroyed) Send(inv.mb, inv.name);
            RunRoutines(0);
            Broadcast("LateUpdate");
            Camera.UpdateVisibility();
            // OnGUI is sent once per frame here, while Unity calls it once for each GUI event, at
            // least a layout and a repaint pass per frame.
            Broadcast("OnGUI");
            RunRoutines(2);
            while (s_toDestroy.Count > 0)
            {
                var batch = s_toDestroy.ToArray(); s_toDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            Input.s_down.Clear();
        }

        public static void PressKey(KeyCode key) { Input.s_pending.Add(key); }
        public static void SetAcceleration(Vector3 a) { Input.acceleration = a; }

        public static GameObject CreatePrefab(string name) { var go = new GameObject(name); go.m_asset = true; return go; }
        public static void RegisterPrefab(string resourcesPath, Object prefab) { s_prefabs.Add(new KeyValuePair<string, Object>(resourcesPath.Trim('/'), prefab)); }
        public static void SetLayerName(int layer, string name) { LayerMask.s_names[layer] = name; }

        // The application goes to the background (true) or comes back (false): the behaviours in effect hear it.
        public static void Pause(bool paused) { foreach (var mb in AllComponents<MonoBehaviour>()) if (mb.m_inEffect) Send(mb, "OnApplicationPause", paused); }

        public static IEnumerable<T> AllComponents<T>()
        {
            var list = new List<T>();
            foreach (var go in s_objects.ToArray())
                if (go.Live) foreach (var c in go.m_comps) if (c is T t) list.Add(t);
            return list;
        }

        internal static void Log(string line)
        {
            OnLog?.Invoke(line);
            if (!Quiet) Console.WriteLine(line);
        }

        // Message dispatch: the most derived declaration wins; methods with one parameter get the argument.
        internal static bool Send(MonoBehaviour mb, string name, object arg = null)
        {
            var type = mb.GetType();
            if (!s_methods.TryGetValue((type, name), out var m))
            {
                MethodInfo found = null;
                for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.ContainsGenericParameters)
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                s_methods[(type, name)] = m = (found, found == null ? 0 : found.GetParameters().Length);
            }
            if (m.Item1 == null) return false;
            try { m.Item1.Invoke(mb, m.Item2 == 1 ? new[] { arg } : null); }
            catch (Exception e) { Debug.LogError(e is TargetInvocationException t ? t.InnerException : e); }
            return true;
        }

        // A pass reaches only the behaviours in effect when it began, and not one disabled during it.
        static void Broadcast(string name)
        {
            foreach (var mb in s_behaviours.Where(b => b.m_inEffect && b.m_started).ToArray())
                if (mb.m_inEffect) Send(mb, name);
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable in line with its object's state.
        internal static void Sync(MonoBehaviour mb)
        {
            if (mb.m_destroyed) return;
            if (!mb.m_go.Live)
            {
                // Deactivation stops coroutines; pending Invokes still fire, as in Unity.
                StopCoroutines(mb);
                if (mb.m_inEffect) { mb.m_inEffect = false; Send(mb, "OnDisable"); }
                return;
            }
            if (!mb.m_awoken) { mb.m_awoken = true; Send(mb, "Awake"); Sync(mb); return; }
            if (mb.m_enabled && !mb.m_inEffect) { mb.m_inEffect = true; Send(mb, "OnEnable"); }
            else if (!mb.m_enabled && mb.m_inEffect) { mb.m_inEffect = false; Send(mb, "OnDisable"); }
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (var c in go.m_comps.ToArray()) if (c is MonoBehaviour mb) Sync(mb);
            foreach (var t in go.transform.m_children.ToArray()) SyncTree(t.m_go);
        }

        internal static void StopAll(MonoBehaviour mb)
        {
            s_invokes.RemoveAll(i => i.mb == (object)mb);
            StopCoroutines(mb);
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var c in s_routines.Where(c => c.m_owner == (object)mb).ToArray()) c.Stop();
        }

        // kind 0: after Update (null, WaitForSeconds, Coroutine, others), 1: after a fixed step, 2: end of frame.
        static void RunRoutines(int kind)
        {
            foreach (var c in s_routines.ToArray())
            {
                if (c.m_done) continue;
                object w = c.m_wait;
                bool ready = kind == 1 ? w is WaitForFixedUpdate : kind == 2 ? w is WaitForEndOfFrame
                    : w is WaitForSeconds ? Time.frameCount > c.m_frame && Time.time >= c.m_due - 1e-6
                    : w is Coroutine sub ? sub.m_done
                    : !(w is WaitForFixedUpdate || w is WaitForEndOfFrame) && Time.frameCount > c.m_frame;
                if (ready) c.Step();
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            if (o is GameObject go)
            {
                go.transform.SetParentRaw(null);
                Kill(go);
            }
            else if (o is Component c && !(c is Transform))
            {
                Retire(c);
                c.m_go.m_comps.Remove(c);
            }
            else o.m_destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (var c in go.m_comps.ToArray()) Retire(c);
            go.m_destroyed = true;
            s_objects.Remove(go);
            foreach (var t in go.transform.m_children.ToArray()) Kill(t.m_go);
        }

        static void Retire(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopAll(mb);
                if (mb.m_inEffect) { mb.m_inEffect = false; Send(mb, "OnDisable"); }
                if (mb.m_awoken) Send(mb, "OnDestroy");
                s_behaviours.Remove(mb);
            }
            c.m_destroyed = true;
        }
    }

    public static class Time
    {
        internal static bool s_inFixed;
        static float s_time, s_delta, s_fixedTime, s_real;
        public static float time => s_inFixed ? s_fixedTime : s_time;
        public static float deltaTime => s_inFixed ? fixedDeltaTime : s_delta;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup => s_real;
        public static int frameCount { get; private set; }

        internal static void Reset() { s_inFixed = false; s_time = s_delta = s_fixedTime = s_real = unscaledDeltaTime = 0f; fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0; }
        internal static void Advance()
        {
            frameCount++;
            // Every frame lasts exactly 1/60 s of unscaled time, unlike Unity, which measures the
            // real time between frames, so realtimeSinceStartup follows the frame count rather
            // than the wall clock.
            unscaledDeltaTime = 1f / 60f; s_real += unscaledDeltaTime;
            s_delta = unscaledDeltaTime * timeScale; s_time += s_delta;
        }
        internal static void BeginFixed() { s_fixedTime += fixedDeltaTime; s_inFixed = true; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_pending = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>();
        /// <summary>
        /// Only GetKeyDown and acceleration exist here. A key added through Engine.PressKey reads
        /// as down for exactly the next Frame and is cleared at that frame's end, with no held or
        /// released state as Unity's GetKey and GetKeyUp give.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static Vector3 acceleration { get; internal set; }
    }
}

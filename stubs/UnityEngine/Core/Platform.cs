// Stand-in for the Unity engine (plain replacement; Unity cannot run here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => Engine.Log(Text(message));
        public static void LogWarning(object message) => Engine.Log("[Warning] " + Text(message));
        public static void LogError(object message) => Engine.Log("[Error] " + Text(message));
        /// <summary>
        /// An empty body: Unity draws the line in the Scene view, while here nothing is drawn.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static IEnumerable<Object> Registered(string path, Type type)
        {
            path = path.Trim('/');
            foreach (var p in Engine.s_prefabs)
            {
                if (p.Key != path && !p.Key.StartsWith(path + "/") && path != "") continue;
                var o = p.Value is Component c ? c.gameObject : p.Value;
                if (o is GameObject go && type != typeof(GameObject) && type != typeof(Object)) o = go.GetComponent(type);
                if (o != null && type.IsInstanceOfType(o)) yield return o;
            }
        }
        public static Object[] LoadAll(string path, Type systemTypeToUse) => Registered(path, systemTypeToUse).ToArray();
        public static T[] LoadAll<T>(string path) where T : Object => Registered(path, typeof(T)).Cast<T>().ToArray();

        // Text files come from Engine.ResourcesPath (name.* or name), other assets from the registry.
        public static T Load<T>(string path) where T : Object
        {
            // Registered also matches keys under path + "/", so a folder path here yields the
            // first asset below it, where Unity's Load returns only an asset at that exact path
            // and null for a folder.
            if (typeof(T) != typeof(TextAsset)) return Registered(path, typeof(T)).Cast<T>().FirstOrDefault();
            var full = Path.Combine(Engine.ResourcesPath, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault() ?? (File.Exists(full) ? full : null);
            return file == null ? null : (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }
    }

    // Kept in the text file Engine.PrefsPath: one "type<TAB>key<TAB>value" line per key (escaped).
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> s_values;
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, object>();
                if (File.Exists(Engine.PrefsPath))
                    foreach (var line in File.ReadAllLines(Engine.PrefsPath))
                    {
                        var f = line.Split('\t');
                        if (f.Length != 3) continue;
                        string k = Unescape(f[1]), v = Unescape(f[2]);
                        var ci = CultureInfo.InvariantCulture;
                        // A value that does not parse is skipped, so only its key falls back to its default.
                        if (f[0] == "i") { if (int.TryParse(v, NumberStyles.Integer, ci, out int i)) s_values[k] = i; }
                        else if (f[0] == "f") { if (float.TryParse(v, NumberStyles.Float, ci, out float x)) s_values[k] = x; }
                        else s_values[k] = v;
                    }
                return s_values;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void Save()
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(Engine.PrefsPath));
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Engine.PrefsPath, Values.Select(p =>
                (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t"
                + Escape(p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }
    }

    public static class Application
    {
        /// <summary>
        /// A fixed value: Unity reports the platform the player actually runs on, while here it is
        /// always Android.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Gives the process base directory without its trailing slash, not Unity's game data
        /// folder.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>
        /// Read only from the LANG environment variable and limited to Russian or English, where
        /// Unity reports the operating system's language from its full list.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.Russian : SystemLanguage.English;
        public static void Quit()
        {
            foreach (var mb in Engine.AllComponents<MonoBehaviour>()) Engine.Send(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes: Unity reports the current screen resolution in pixels, while here it is
        /// always 1080 by 1920.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum SystemLanguage { English = 10, Russian = 30 }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }
}

// Stand-in for NGUI (plain replacement of the third-party UI asset).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUITools
{
    static float mSoundVolume = 1f;

    static NGUITools() { Engine.OnReset += () => mSoundVolume = 1f; }

    /// <summary>Volume of NGUI's own UI sounds (none are played here).</summary>
    public static float soundVolume { get { return mSoundVolume; } set { mSoundVolume = value; } }

    /// <summary>A clone of prefab under parent, with local pose reset and the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
}

/// <summary>
/// Texts by key from Resources "Localization" (CSV: header "KEY,English,Russian", then key,text,text;
/// fields with commas or quotes in "..."). A missing key gives the key back.
/// </summary>
public static class Localization
{
    static Dictionary<string, string[]> mDictionary;
    static string[] mLanguages;
    static int mIndex;

    static Localization() { Engine.OnReset += () => { mDictionary = null; mLanguages = null; mIndex = 0; }; }

    /// <summary>The language column in use (default: the first one); setting an unknown name keeps the current one.</summary>
    public static string language
    {
        get { Load(); return mLanguages.Length > 0 ? mLanguages[mIndex] : null; }
        set
        {
            Load();
            int i = System.Array.IndexOf(mLanguages, value);
            if (i < 0) { Debug.LogWarning("[Localization] unknown language " + value); return; }
            mIndex = i;
            Debug.Log("[Localization] language " + value);
        }
    }

    public static string Get(string key)
    {
        if (string.IsNullOrEmpty(key)) return key;
        Load();
        string[] values;
        if (mDictionary.TryGetValue(key, out values) && mIndex + 1 < values.Length && values[mIndex + 1].Length > 0)
            return values[mIndex + 1];
        Debug.LogWarning("[Localization] missing key " + key);
        return key;
    }

    static void Load()
    {
        if (mDictionary != null) return;
        mDictionary = new Dictionary<string, string[]>();
        mLanguages = new string[0];
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        if (asset == null) { Debug.LogWarning("[Localization] no Localization table"); return; }
        string[] lines = asset.text.TrimStart('\uFEFF').Replace("\r", "").Split('\n');
        for (int i = 0; i < lines.Length; ++i)
        {
            if (lines[i].Length == 0) continue;
            string[] fields = ParseLine(lines[i]);
            if (mLanguages.Length == 0) { mLanguages = new string[fields.Length - 1]; System.Array.Copy(fields, 1, mLanguages, 0, mLanguages.Length); }
            else mDictionary[fields[0]] = fields;
        }
    }

    static string[] ParseLine(string line)
    {
        List<string> fields = new List<string>();
        StringBuilder sb = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; ++i)
        {
            char c = line[i];
            if (quoted)
            {
                if (c != '"') sb.Append(c);
                else if (i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); ++i; }
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { fields.Add(sb.ToString()); sb.Length = 0; }
            else sb.Append(c);
        }
        fields.Add(sb.ToString());
        return fields.ToArray();
    }
}

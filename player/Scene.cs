using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds, in code, the objects that the game's scene and its Resources prefabs would hold.
/// Every top-level object is created inactive and wired first; Activate then wakes them in the
/// order they were made, as a scene load wakes its objects once they all exist.
/// </summary>
public static class Scene
{
    static readonly List<GameObject> s_roots = new List<GameObject>();

    /// <summary>A fresh engine and a fresh scene.</summary>
    public static void Build()
    {
        Engine.Reset();
        ClearStaticHooks();
        s_roots.Clear();

        SceneFlow.BuildCore();
        SceneAudio.RegisterPrefabs();
        SceneCourse.Build();
        SceneBody.Build();
        SceneAudio.Build();
        SceneFlow.BuildGui();

        foreach (var root in s_roots)
        {
            root.SetActive(true);
        }
    }

    /// <summary>A top-level scene object, inactive until Build wakes it.</summary>
    public static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        s_roots.Add(go);
        return go;
    }

    /// <summary>A child object under parent (local pose zero).</summary>
    public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default(Vector3))
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>The live object at a hierarchy path such as "GUI/Screen/MainMenu/Play".</summary>
    public static GameObject Find(string path)
    {
        var names = path.Split('/');
        foreach (var root in Engine.AllComponents<Transform>())
        {
            if (root.parent == null && root.name == names[0])
            {
                var t = names.Length == 1 ? root : root.Find(string.Join("/", names.Skip(1)));
                if (t != null)
                {
                    return t.gameObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The game's static hooks outlive a scene: drop the handlers that belong to objects of an
    /// earlier scene, keeping the empty defaults.
    /// </summary>
    static void ClearStaticHooks()
    {
        foreach (var field in StaticHooks())
        {
            var kept = ((Delegate)field.GetValue(null)).GetInvocationList().Where(d => !(d.Target is UnityEngine.Object)).ToArray();
            field.SetValue(null, Delegate.Combine(kept));
        }
    }

    /// <summary>The game's static hooks: each static field of its classes that holds a delegate.</summary>
    public static IEnumerable<FieldInfo> StaticHooks()
    {
        return typeof(GameSystem).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => f.GetValue(null) is Delegate);
    }
}

// Stand-in for the Unity engine (plain replacement; Unity cannot run here).
using System;

namespace UnityEngine;

[System.Serializable]
public struct Keyframe
{
    public float time, value, inTangent, outTangent;
    public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
}

[System.Serializable]
public class AnimationCurve
{
    Keyframe[] m_keys;
    public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
    /// <summary>
    /// Only a setter: in Unity, keys can also be read, returning a copy of the keyframes.
    /// </summary>
    public Keyframe[] keys
    {
        set { m_keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone(); Array.Sort(m_keys, (p, q) => p.time.CompareTo(q.time)); }
    }

    public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
    {
        float s = t1 != t0 ? (v1 - v0) / (t1 - t0) : 0f;
        return new AnimationCurve(new Keyframe(t0, v0, 0f, s), new Keyframe(t1, v1, s, 0f));
    }

    // Clamped outside the keys; cubic Hermite between neighbouring keys.
    public float Evaluate(float time)
    {
        int n = m_keys.Length;
        if (n == 0) return 0f;
        if (time <= m_keys[0].time) return m_keys[0].value;
        if (time >= m_keys[n - 1].time) return m_keys[n - 1].value;
        int i = 1;
        while (m_keys[i].time < time) i++;
        Keyframe k0 = m_keys[i - 1], k1 = m_keys[i];
        float dt = k1.time - k0.time, t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
        if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
        return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * k0.outTangent * dt
             + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * k1.inTangent * dt;
    }
}

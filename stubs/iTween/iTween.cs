// Stand-in for iTween (plain replacement of the third-party tweening asset).
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One tween per component, added to the tweened object. Keys (case-insensitive): position, rotation,
/// scale, from/to, audiosource, volume, pitch, time (default 1) or speed, delay, easetype (default
/// easeOutExpo; linear for AudioTo), islocal, ignoretimescale, onstart/onupdate/oncomplete with their
/// "...target" (default: the tweened object) and "...params" (ValueTo's onupdate gets the value).
/// </summary>
public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only five ease types exist here, out of iTween's larger set. An easetype string naming any
    /// other falls back to linear.
    /// </summary>
    public enum EaseType { easeInSine, easeOutQuart, easeOutCirc, easeOutExpo, linear }
    /// <summary>
    /// Only none exists here. iTween's loop and pingPong values, and looping itself, are absent.
    /// </summary>
    public enum LoopType { none }

    Hashtable mArgs;
    string mType;
    bool mStarted, mDone, mLocal, mRealTime;
    float mTime, mDelay, mElapsed, mValue;
    EaseType mEase;
    Vector3 mV0, mV1;
    float mF0, mF1, mP0, mP1;
    AudioSource mAudio;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0) { Debug.LogError("[iTween] Hash needs key/value pairs"); return null; }
        for (int i = 0; i < args.Length; i += 2) table.Add(args[i], args[i + 1]);
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { Launch(target, Hash("scale", scale, "time", time), "scale"); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }
    public static void AudioTo(GameObject target, Hashtable args) { Launch(target, args, "audio"); }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) tween.Dispose();
    }

    public static int Count(GameObject target)
    {
        int count = 0;
        foreach (iTween tween in target.GetComponents<iTween>()) if (!tween.mDone) ++count;
        return count;
    }

    /// <summary>Jumps the running tween to this fraction (0..1) of its way.</summary>
    public void SetPercentage(float percentage)
    {
        if (!mStarted || mDone) return;
        mElapsed = mTime * (percentage < 0f ? 0f : percentage > 1f ? 1f : percentage);
        Apply(Ease(mTime > 0f ? mElapsed / mTime : 1f));
    }

    static void Launch(GameObject target, Hashtable args, string type)
    {
        Hashtable a = new Hashtable();
        foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
        iTween tween = target.AddComponent<iTween>();
        tween.mArgs = a;
        tween.mType = type;
        tween.mTime = Float(a, "time", 1f);
        tween.mDelay = Float(a, "delay", 0f);
        tween.mLocal = a["islocal"] is bool && (bool)a["islocal"];
        tween.mRealTime = a["ignoretimescale"] is bool && (bool)a["ignoretimescale"];
        object ease = a["easetype"];
        EaseType parsed;
        tween.mEase = ease is EaseType ? (EaseType)ease
            : ease is string ? (Enum.TryParse((string)ease, true, out parsed) ? parsed : EaseType.linear)
            : type == "audio" ? EaseType.linear : EaseType.easeOutExpo;
    }

    static float Float(Hashtable a, string key, float fallback)
    {
        return a[key] != null ? Convert.ToSingle(a[key]) : fallback;
    }

    void Update()
    {
        if (mDone) return;
        float dt = mRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            if (mDelay > 0f) { mDelay -= dt; if (mDelay > 0f) return; }
            mStarted = true;
            Begin();
            if (mDone) return;
        }
        float percentage = mTime > 0f ? mElapsed / mTime : 1f;
        if (percentage >= 1f)
        {
            Apply(1f);
            if (mType == "value") Callback("onupdate");
            Dispose();
            Callback("oncomplete");
            return;
        }
        Apply(Ease(percentage));
        Callback("onupdate");
        mElapsed += dt;
    }

    /// <summary>onstart; replaces a running tween of the same kind (or yields to an identical one); reads the start values.</summary>
    void Begin()
    {
        Callback("onstart");
        if (mType != "value")
        {
            foreach (iTween other in GetComponents<iTween>())
            {
                if (other == this || other.mDone || !other.mStarted || other.mType != mType) continue;
                if (SameArgs(other.mArgs)) { Dispose(); return; }
                other.Dispose();
            }
        }
        float distance = 0f;
        switch (mType)
        {
            case "move":
                mV0 = mLocal ? transform.localPosition : transform.position;
                mV1 = (Vector3)mArgs["position"];
                distance = (mV1 - mV0).magnitude;
                break;
            case "scale":
                mV0 = transform.localScale;
                mV1 = (Vector3)mArgs["scale"];
                distance = (mV1 - mV0).magnitude;
                break;
            case "rotate":
                mV0 = mLocal ? transform.localEulerAngles : transform.rotation.eulerAngles;
                Vector3 to = (Vector3)mArgs["rotation"];
                mV1 = new Vector3(mV0.x + DeltaAngle(mV0.x, to.x), mV0.y + DeltaAngle(mV0.y, to.y), mV0.z + DeltaAngle(mV0.z, to.z));
                distance = (mV1 - mV0).magnitude;
                break;
            case "value":
                // A missing from or to counts as 0 here, and only floats are tweened. iTween's
                // ValueTo also tweens vectors, colours and rects, and logs an error unless
                // onupdate, from and to are all given.
                mF0 = Float(mArgs, "from", 0f);
                mF1 = Float(mArgs, "to", 0f);
                distance = Math.Abs(mF1 - mF0);
                break;
            case "audio":
                mAudio = mArgs["audiosource"] as AudioSource;
                if (mAudio == null) mAudio = GetComponent<AudioSource>();
                if (mAudio == null) { Dispose(); return; }
                mF0 = mAudio.volume;
                mP0 = mAudio.pitch;
                mF1 = Float(mArgs, "volume", mF0);
                mP1 = Float(mArgs, "pitch", mP0);
                distance = Math.Abs(mF1 - mF0);
                break;
        }
        if (mArgs["speed"] != null) mTime = distance / Float(mArgs, "speed", 1f);
    }

    bool SameArgs(Hashtable other)
    {
        if (other.Count != mArgs.Count) return false;
        foreach (DictionaryEntry e in mArgs)
            if (!other.ContainsKey(e.Key) || !Equals(other[e.Key], e.Value)) return false;
        return true;
    }

    static float DeltaAngle(float from, float to)
    {
        float d = (to - from) % 360f;
        return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
    }

    float Ease(float t)
    {
        switch (mEase)
        {
            case EaseType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
            case EaseType.easeOutQuart: t -= 1f; return 1f - t * t * t * t;
            case EaseType.easeOutCirc: t -= 1f; return (float)Math.Sqrt(1f - t * t);
            case EaseType.easeOutExpo: return 1f - (float)Math.Pow(2, -10 * t);
            default: return t;
        }
    }

    void Apply(float e)
    {
        switch (mType)
        {
            case "move":
                Vector3 p = mV0 + (mV1 - mV0) * e;
                if (mLocal) transform.localPosition = p; else transform.position = p;
                break;
            case "scale":
                transform.localScale = mV0 + (mV1 - mV0) * e;
                break;
            case "rotate":
                Quaternion q = Quaternion.Euler(mV0 + (mV1 - mV0) * e);
                if (mLocal) transform.localRotation = q; else transform.rotation = q;
                break;
            case "value":
                mValue = mF0 + (mF1 - mF0) * e;
                break;
            case "audio":
                if (mAudio == null) break;
                mAudio.volume = mF0 + (mF1 - mF0) * e;
                mAudio.pitch = mP0 + (mP1 - mP0) * e;
                break;
        }
    }

    void Callback(string name)
    {
        string method = mArgs[name] as string;
        if (string.IsNullOrEmpty(method)) return;
        GameObject target = mArgs[name + "target"] as GameObject;
        if (target == null) target = gameObject;
        object arg = name == "onupdate" && mType == "value" ? mValue : mArgs[name + "params"];
        target.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
    }

    void Dispose()
    {
        mDone = true;
        Destroy(this);
    }
}

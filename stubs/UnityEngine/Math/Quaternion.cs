// Stand-in for the Unity engine (plain replacement; Unity cannot run here).
using System;

namespace UnityEngine;

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        axis = axis.normalized;
        if (axis.sqrMagnitude == 0f) return identity;
        double h = angle * Mathf.Deg2Rad * 0.5; float s = (float)Math.Sin(h);
        return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
    }
    // Unity order: Z first, then X, then Y.
    public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

    public Vector3 eulerAngles
    {
        get
        {
            double X = x, Y = y, Z = z, W = w, m12 = 2 * (Y * Z - W * X), m10 = 2 * (X * Y + W * Z), m11 = 1 - 2 * (X * X + Z * Z);
            double cx = Math.Sqrt(m10 * m10 + m11 * m11), ex = Math.Atan2(-m12, cx), ey, ez = 0;
            if (cx > 1e-6) { ey = Math.Atan2(2 * (X * Z + W * Y), 1 - 2 * (X * X + Y * Y)); ez = Math.Atan2(m10, m11); }
            else ey = Math.Atan2(-2 * (X * Z - W * Y), 1 - 2 * (Y * Y + Z * Z));
            return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
        }
        set { this = Euler(value); }
    }
    static float Wrap(double r) { float a = (float)(r * 180.0 / Math.PI) % 360f; if (a < 0f) a += 360f; return a >= 359.9999f ? 0f : a + 0f; }

    public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
    public static Quaternion LookRotation(Vector3 forward, Vector3 up)
    {
        Vector3 f = forward.normalized;
        // A zero forward gives identity, as in Unity, but without the message Unity logs that the
        // look rotation viewing vector is zero.
        if (f.sqrMagnitude == 0f) return identity;
        Vector3 r = Vector3.Cross(up, f).normalized;
        if (r.sqrMagnitude == 0f) return FromToRotation(Vector3.forward, f);
        Vector3 u = Vector3.Cross(f, r);
        return FromBasis(r, u, f);
    }
    // Columns r, u, f of a rotation matrix.
    internal static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
    {
        float tr = r.x + u.y + f.z, s; Quaternion q;
        if (tr > 0f) { s = (float)Math.Sqrt(tr + 1f) * 2f; q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s); }
        else if (r.x > u.y && r.x > f.z) { s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f; q = new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
        else if (u.y > f.z) { s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f; q = new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s); }
        else { s = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f; q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s); }
        return Norm(q);
    }
    public static Quaternion FromToRotation(Vector3 from, Vector3 to)
    {
        Vector3 axis = Vector3.Cross(from, to); float a = Vector3.Angle(from, to);
        if (axis.sqrMagnitude < 1e-12f)
        {
            if (a < 90f) return identity;
            axis = Vector3.Cross(from, Vector3.right);
            if (axis.sqrMagnitude < 1e-12f) axis = Vector3.Cross(from, Vector3.up);
        }
        return AngleAxis(a, axis);
    }
    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
    public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    static Quaternion Norm(Quaternion q)
    {
        float m = (float)Math.Sqrt(Dot(q, q));
        return m < Mathf.Epsilon ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
    }
    public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
    {
        if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
        return Norm(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
    }
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
    {
        float d = Dot(a, b);
        if (d < 0f) { d = -d; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
        if (d > 0.9995f) return LerpUnclamped(a, b, t);
        double th = Math.Acos(d), sn = Math.Sin(th);
        float sa = (float)(Math.Sin((1 - t) * th) / sn), sb = (float)(Math.Sin(t * th) / sn);
        return Norm(new Quaternion(a.x * sa + b.x * sb, a.y * sa + b.y * sb, a.z * sa + b.z * sb, a.w * sa + b.w * sb));
    }
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2f;
        return v + t * q.w + Vector3.Cross(u, t);
    }
    public override bool Equals(object o) => o is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w;
    public override int GetHashCode() => HashCode.Combine(x, y, z, w);
    public override string ToString() => "(" + Vector3.Fmt(1, x, y, z, w) + ")";
}

// Stand-in for the Unity engine (plain replacement; Unity cannot run here).
using System;

namespace UnityEngine;

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1f) { }
    public static Color white => new Color(1, 1, 1, 1);
    public static Color black => new Color(0, 0, 0, 1);
    public static Color red => new Color(1, 0, 0, 1);
    public static Color green => new Color(0, 1, 0, 1);
    public static Color blue => new Color(0, 0, 1, 1);
    public static Color yellow => new Color(1, 0.921568632f, 0.0156862754f, 1);
    public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
    public static Color clear => new Color(0, 0, 0, 0);
    public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return x + (y - x) * t; }
    public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
    public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
    public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
    public static Color operator *(Color x, float d) => new Color(x.r * d, x.g * d, x.b * d, x.a * d);
    public static bool operator ==(Color x, Color y) { Color d = x - y; return d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a < 9.99999944E-11f; }
    public static bool operator !=(Color x, Color y) => !(x == y);
    public override bool Equals(object o) => o is Color c && r == c.r && g == c.g && b == c.b && a == c.a;
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    public override string ToString() => "RGBA(" + Vector3.Fmt(3, r, g, b, a) + ")";
}

public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public float xMax => x + width;
    public float yMax => y + height;
    public bool Contains(Vector2 p) => p.x >= x && p.x < xMax && p.y >= y && p.y < yMax;
}

public struct Bounds
{
    public Vector3 center, extents;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
    public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
    public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
    public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }
    public void SetMinMax(Vector3 mn, Vector3 mx) { extents = (mx - mn) * 0.5f; center = mn + extents; }
    public bool Contains(Vector3 p)
    {
        Vector3 a = min, b = max;
        return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
    }
    public bool Intersects(Bounds o)
    {
        Vector3 a = min, b = max, c = o.min, d = o.max;
        return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
    }
    public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
    public void Encapsulate(Bounds o) { Encapsulate(o.min); Encapsulate(o.max); }
    public void Expand(float amount) { extents += new Vector3(amount, amount, amount) * 0.5f; }
    public void Expand(Vector3 amount) { extents += amount * 0.5f; }
}

public struct Ray
{
    Vector3 m_origin, m_direction;
    public Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }
    public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
    public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
    public Vector3 GetPoint(float distance) => m_origin + m_direction * distance;
}

public struct Plane
{
    Vector3 m_normal; float m_distance;
    public Plane(Vector3 inNormal, Vector3 inPoint) { m_normal = inNormal.normalized; m_distance = -Vector3.Dot(m_normal, inPoint); }
    public Plane(Vector3 inNormal, float d) { m_normal = inNormal.normalized; m_distance = d; }
    public Plane(Vector3 a, Vector3 b, Vector3 c) : this(Vector3.Cross(b - a, c - a), a) { }
    public Vector3 normal { get { return m_normal; } set { m_normal = value; } }
    public float distance { get { return m_distance; } set { m_distance = value; } }
    public float GetDistanceToPoint(Vector3 p) => Vector3.Dot(m_normal, p) + m_distance;
    public bool GetSide(Vector3 p) => GetDistanceToPoint(p) > 0f;
    public bool Raycast(Ray ray, out float enter)
    {
        float vd = Vector3.Dot(ray.direction, m_normal), nd = -Vector3.Dot(ray.origin, m_normal) - m_distance;
        if (Mathf.Approximately(vd, 0f)) { enter = 0f; return false; }
        enter = nd / vd;
        return enter > 0f;
    }
}

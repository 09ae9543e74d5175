// Stand-in for the Unity engine (plain replacement; Unity cannot run here).
using System;

namespace UnityEngine;

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new Color(1, 1, 1, 1);
    public static Color red => new Color(1, 0, 0, 1);
    public static Color blue => new Color(0, 0, 1, 1);
    public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
    public override bool Equals(object o) => o is Color c && r == c.r && g == c.g && b == c.b && a == c.a;
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    public override string ToString() => "RGBA(" + Vector3.Fmt(3, r, g, b, a) + ")";
}

public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public struct Bounds
{
    public Vector3 center, extents;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
    public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
    public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
    public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }
    public void SetMinMax(Vector3 mn, Vector3 mx) { extents = (mx - mn) * 0.5f; center = mn + extents; }
}

public struct Ray
{
    Vector3 m_origin, m_direction;
    public Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }
    public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
    public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
}

public struct Plane
{
    Vector3 m_normal; float m_distance;
    public Plane(Vector3 inNormal, Vector3 inPoint) { m_normal = inNormal.normalized; m_distance = -Vector3.Dot(m_normal, inPoint); }
    public Vector3 normal { get { return m_normal; } set { m_normal = value; } }
    public float distance { get { return m_distance; } set { m_distance = value; } }
}

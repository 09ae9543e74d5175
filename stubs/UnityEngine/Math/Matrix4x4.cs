// Stand-in for the Unity engine (plain replacement; Unity cannot run here).
using System;
using N = System.Numerics;

namespace UnityEngine;

// Unity convention (column vectors, M * p); kept as the transposed System.Numerics matrix.
public struct Matrix4x4
{
    N.Matrix4x4 n;
    Matrix4x4(N.Matrix4x4 m) { n = m; }
    public float this[int row, int col] { get { return n[col, row]; } set { n[col, row] = value; } }
    public static Matrix4x4 identity => new Matrix4x4(N.Matrix4x4.Identity);
    public static Matrix4x4 zero => new Matrix4x4(new N.Matrix4x4());

    public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4(
        N.Matrix4x4.CreateScale(s.x, s.y, s.z) * N.Matrix4x4.CreateFromQuaternion(new N.Quaternion(q.x, q.y, q.z, q.w))
        * N.Matrix4x4.CreateTranslation(pos.x, pos.y, pos.z));
    public Matrix4x4 inverse { get { N.Matrix4x4 r; return new Matrix4x4(N.Matrix4x4.Invert(n, out r) ? r : new N.Matrix4x4()); } }
    public static Matrix4x4 Perspective(float fov, float aspect, float near, float far)
    {
        float c = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
        Matrix4x4 m = zero;
        m[0, 0] = c / aspect; m[1, 1] = c;
        m[2, 2] = -(far + near) / (far - near); m[2, 3] = -2f * far * near / (far - near); m[3, 2] = -1f;
        return m;
    }
    public Vector3 MultiplyPoint(Vector3 p)
    {
        N.Vector4 v = N.Vector4.Transform(new N.Vector4(p.x, p.y, p.z, 1f), n);
        return new Vector3(v.X / v.W, v.Y / v.W, v.Z / v.W);
    }
    public Vector3 MultiplyPoint3x4(Vector3 p) { N.Vector3 v = N.Vector3.Transform(new N.Vector3(p.x, p.y, p.z), n); return new Vector3(v.X, v.Y, v.Z); }
    public Vector3 MultiplyVector(Vector3 p) { N.Vector3 v = N.Vector3.TransformNormal(new N.Vector3(p.x, p.y, p.z), n); return new Vector3(v.X, v.Y, v.Z); }
    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new Matrix4x4(b.n * a.n);
}

// Stand-in for the Unity engine (plain replacement; Unity cannot run here).
using System;

namespace UnityEngine;

public static class Mathf
{
    public const float PI = (float)Math.PI, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;
    public const float Epsilon = float.Epsilon;

    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => Clamp(v, 0f, 1f);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);

    public static float Abs(float f) => Math.Abs(f);
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Cos(float f) => (float)Math.Cos(f);
    public static float Floor(float f) => (float)Math.Floor(f);
    public static int FloorToInt(float f) => (int)Math.Floor(f);
}

public static class Random
{
    static System.Random s_rng = new System.Random();
    public static int seed { set { s_rng = new System.Random(value); } }
    // max exclusive (min returned when the range is empty), as Unity.
    public static int Range(int min, int max) => min < max ? s_rng.Next(min, max) : min > max ? s_rng.Next(max + 1, min + 1) : min;
    public static float Range(float min, float max) => min + (max - min) * (float)(s_rng.Next(0, (1 << 24) + 1) / (double)(1 << 24));
}

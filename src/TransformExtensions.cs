/*
 * Extension forms of Utils.SetX, SetY and SetZ, so one axis is set as tr.SetX(x); the space
 * defaults to world.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static void SetX(this Transform tr, float x, Space relativeTo = Space.World)
    {
        Utils.SetX(tr, x, relativeTo);
    }

    public static void SetY(this Transform tr, float y, Space relativeTo = Space.World)
    {
        Utils.SetY(tr, y, relativeTo);
    }

    public static void SetZ(this Transform tr, float z, Space relativeTo = Space.World)
    {
        Utils.SetZ(tr, z, relativeTo);
    }
}

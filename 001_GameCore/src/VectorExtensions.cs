/*
 * Drops one component of a Vector3 to give the named pair of axes, so _XZ of (1, 2, 3) gives (1,
 * 3).
 */
using UnityEngine;

public static class VectorExtensions
{
    public static Vector2 _XY(this Vector3 a) { return new Vector2(a.x, a.y); }
    public static Vector2 _XZ(this Vector3 a) { return new Vector2(a.x, a.z); }
    public static Vector2 _YZ(this Vector3 a) { return new Vector2(a.y, a.z); }
}

/*
 * The project's helpers on engine values: a copy with some components replaced (With, WithAlpha),
 * component-wise clamping and multiplying, and the size difference between two rect transforms.
 */
using UnityEngine;

public static class UnityExtensions
{
    public static Vector3 With(this Vector3 v, float? x = null, float? y = null, float? z = null) { return new Vector3(x ?? v.x, y ?? v.y, z ?? v.z); }
    public static Vector2 With(this Vector2 v, float? x = null, float? y = null) { return new Vector2(x ?? v.x, y ?? v.y); }
    public static Vector2 Clamp01(this Vector2 v) { return new Vector2(Mathf.Clamp01(v.x), Mathf.Clamp01(v.y)); }
    public static Vector2 Clamp(this Vector2 v, Vector2 min, Vector2 max) { return new Vector2(Mathf.Clamp(v.x, min.x, max.x), Mathf.Clamp(v.y, min.y, max.y)); }
    public static Vector3 MemberwiseMultiply(this Vector3 a, Vector3 b) { return Vector3.Scale(a, b); }
    public static Color WithAlpha(this Color c, float alpha) { return new Color(c.r, c.g, c.b, alpha); }

    /// <summary>
    /// How much larger rt is than other; taking it from rt's sizeDelta gives rt other's size.
    /// </summary>
    public static Vector2 GetSizeMatchDelta(this RectTransform rt, RectTransform other) { return rt.rect.size - other.rect.size; }
}

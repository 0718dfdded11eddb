// Stands in for UnityEngine's Camera (orthographic, looking along +z), Ray, Physics, Physics2D, colliders, renderers, Gizmos and GUILayout (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.gameObject.tag == "MainCamera"); }
        }

        // World units per screen pixel.
        float Unit { get { return 2f * orthographicSize / Screen.height; } }

        // z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Rotation is ignored: points are offset along world axes from the camera's position,
            // whereas Unity maps them through the camera's rotation.
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / Unit + Screen.width / 2f, (p.y - c.y) / Unit + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            // Starts at the camera's position and points along world +z; Unity starts on the near
            // clip plane and follows the camera's forward direction.
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), new Vector3(0f, 0f, 1f));
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        internal abstract Bounds WorldBounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// Axis-aligned at the object's position, with no center offset or rotation, unlike Unity's
        /// BoxCollider.
        /// </summary>
        internal override Bounds WorldBounds { get { return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, size)); } }
    }

    public abstract class Collider2D : Component
    {
        public bool enabled { get; set; } = true;

        internal abstract Bounds WorldBounds { get; }
    }

    // A flat box at its object's depth, centred at its offset from the object.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }

        internal override Bounds WorldBounds { get { var s = transform.lossyScale; return new Bounds(transform.TransformPoint(offset), new Vector3(size.x * s.x, size.y * s.y, 0f)); } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics
    {
        // Hits of enabled colliders on active objects, nearest first, as many as fit.
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results)
        {
            // Layers are ignored, and results are sorted nearest first, whereas Unity leaves their
            // order undefined.
            return Fill(Hits(ray, Object.FindObjectsOfType<Collider>().Where(c => c.enabled).Select(c => (c, c.WorldBounds))), results, c => new RaycastHit { collider = c });
        }

        internal static IEnumerable<T> Hits<T>(Ray ray, IEnumerable<(T, Bounds)> boxes)
        {
            return boxes.Select(x => (x.Item1, d: Distance(ray, x.Item2))).Where(x => x.d >= 0f).OrderBy(x => x.d).Select(x => x.Item1);
        }

        internal static int Fill<T, H>(IEnumerable<T> hits, H[] results, Func<T, H> make)
        {
            int n = 0;
            foreach (var h in hits.Take(results.Length))
                results[n++] = make(h);
            return n;
        }

        // The distance along the ray to the box (slab test), or -1 when it misses.
        static float Distance(Ray ray, Bounds b)
        {
            float near = 0f, far = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, lo = b.min, hi = b.max;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float l = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, h = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
                if (di == 0f)
                {
                    if (oi < l || oi > h)
                        return -1f;
                    continue;
                }
                float t1 = (l - oi) / di, t2 = (h - oi) / di;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            // A ray that starts inside a box hits it at distance 0, while Unity's 3D raycasts skip
            // colliders that contain the origin.
            return near <= far ? near : -1f;
        }
    }

    public static class Physics2D
    {
        public static int GetRayIntersectionNonAlloc(Ray ray, RaycastHit2D[] results)
        {
            return Physics.Fill(Physics.Hits(ray, Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).Select(c => (c, c.WorldBounds))), results, c => new RaycastHit2D { collider = c });
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        // The sprite's size at 100 pixels a unit, scaled with the object.
        public override Bounds bounds
        {
            get
            {
                var r = sprite == null ? new Rect(0f, 0f, 0f, 0f) : sprite.rect;
                var s = transform.lossyScale;
                // Unity would use the sprite's own pixels per unit and pivot; here the box is
                // always centred on the object.
                return new Bounds(transform.position, new Vector3(Math.Abs(r.width * s.x), Math.Abs(r.height * s.y), 0f) * 0.01f);
            }
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
    }

    // Editor drawing: nothing to draw.
    public sealed class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public sealed class GUILayoutOption
    {
    }

    // Immediate-mode debug boxes: nothing to draw.
    public class GUILayout
    {
        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void Box(string text, params GUILayoutOption[] options)
        {
        }
    }
}

// Stands in for UnityEngine's Canvas, CanvasGroup, RenderMode, ICanvasRaycastFilter and RectTransformUtility. Every root canvas covers the screen in pixels, whatever its render mode, so UI world points are screen points.
using System.Linq;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }

        // Lays each root canvas (one with no canvas above it) over the screen: size, centre, no scale or turn.
        internal static void FitAll()
        {
            foreach (var c in FindObjectsOfType<Canvas>())
                if (c.transform is RectTransform r && (r.parent == null || r.parent.GetComponentInParent<Canvas>() == null))
                {
                    r.anchorMin = r.anchorMax = r.pivot = new Vector2(0.5f, 0.5f);
                    r.sizeDelta = new Vector2(Screen.width, Screen.height);
                    r.localScale = Vector3.one;
                    r.rotation = Quaternion.identity;
                    r.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
                }
        }

        // Drawn: active, and every canvas on the way up enabled.
        internal static bool Shows(Component c)
        {
            bool any = false;
            if (!c.gameObject.activeInHierarchy)
                return false;
            for (var t = c.transform; t != null; t = t.parent)
                foreach (var canvas in t.gameObject.components.OfType<Canvas>())
                {
                    if (!canvas.enabled)
                        return false;
                    any = true;
                }
            return any;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public class RectTransformUtility
    {
        // A rect scaled to nothing contains no point.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            if (rect.lossyScale.x == 0f || rect.lossyScale.y == 0f)
                return false;
            var p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return rect.rect.Contains(p);
        }

        // Canvases cover the screen in pixels here, so the camera changes nothing.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return RectangleContainsScreenPoint(rect, screenPoint);
        }
    }
}

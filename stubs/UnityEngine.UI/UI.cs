// Stands in for UnityEngine.UI: graphics (data only, nothing drawn), selectables (Button, Toggle, Slider), layout rebuilds, CanvasScaler, AspectRatioFitter and the GraphicRaycaster.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static readonly Material defaultMaterial = new Material { name = "Default UI Material" };
        Material mat;

        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public virtual Material material { get { return mat ?? defaultMaterial; } set { mat = value; } }
        public virtual Material materialForRendering { get { return material; } }

        // The nearest canvas up the hierarchy.
        internal Canvas canvas
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Canvas>() is Canvas c)
                        return c;
                return null;
            }
        }

        // Inside the rect, and let through by every enabled raycast filter up the hierarchy.
        internal bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp))
                return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var f in t.gameObject.components.OfType<ICanvasRaycastFilter>())
                    if ((!(f is Behaviour b) || b.isActiveAndEnabled) && !f.IsRaycastLocationValid(sp, eventCamera))
                        return false;
            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public Graphic targetGraphic;

        public bool interactable { get; set; } = true;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        // As the editor does when it adds one, it shows a graphic of its object: a blank image if it has none.
        protected override void Awake()
        {
            base.Awake();
            // Unity's Selectable only picks up a Graphic already on the object here and otherwise
            // leaves targetGraphic null; this stub adds an Image instead.
            if (targetGraphic == null)
                targetGraphic = GetComponent<Graphic>() ?? gameObject.AddComponent<Image>();
        }

        internal bool Pressable { get { return IsActive() && interactable; } }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>
        /// The pointer button is ignored, so any button clicks it; Unity's Button reacts only to
        /// the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Pressable)
                onClick.Invoke();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (Pressable)
                onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool isOn;

        /// <summary>
        /// Any pointer button flips it too; Unity's Toggle takes only the left one.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Flip();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Flip();
        }

        void Flip()
        {
            if (!Pressable)
                return;
            isOn = !isOn;
            onValueChanged.Invoke(isOn);
        }
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// Stored as given: unlike Unity's Slider, it is not clamped to 0..1, not tied to a value
        /// range and raises no event.
        /// </summary>
        public float normalizedValue { get; set; }
    }

    public interface ILayoutElement
    {
        void CalculateLayoutInputVertical();
        float preferredWidth { get; }
        float preferredHeight { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        protected DrivenRectTransformTracker m_Tracker;

        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        public virtual float preferredWidth { get { return 0f; } }
        public virtual float preferredHeight { get { return 0f; } }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            m_Tracker.Clear();
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            SetDirty();
        }

        protected void SetDirty()
        {
            if (IsActive())
                LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }

    // Layouts marked in a frame are rebuilt once at its end (after LateUpdate); marks made while rebuilding are dropped.
    public static class LayoutRebuilder
    {
        static readonly List<RectTransform> marked = new List<RectTransform>();
        static bool rebuilding;

        /// <summary>
        /// Marks only the given rect; Unity first walks up through parents that are layout groups
        /// and marks the topmost one.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (!rebuilding && rect != null && !marked.Contains(rect))
                marked.Add(rect);
        }

        /// <summary>
        /// Unity rebuilds each marked root together with its children and also runs a horizontal
        /// input pass; this calls only the enabled components on the marked object itself.
        /// </summary>
        internal static void RebuildAll()
        {
            rebuilding = true;
            foreach (var r in marked.Where(r => r != null && r.gameObject.activeInHierarchy))
            {
                var parts = r.gameObject.components.Where(c => c is Behaviour b && b.isActiveAndEnabled).ToArray();
                foreach (var e in parts.OfType<ILayoutController>())
                    e.SetLayoutHorizontal();
                foreach (var e in parts.OfType<ILayoutElement>())
                    e.CalculateLayoutInputVertical();
                foreach (var e in parts.OfType<ILayoutController>())
                    e.SetLayoutVertical();
            }
            marked.Clear();
            rebuilding = false;
        }
    }

    // A rect's preferred size: the largest its enabled layout elements give, else 0.
    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform rect)
        {
            return Elements(rect).Select(e => e.preferredWidth).DefaultIfEmpty(0f).Max();
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return Elements(rect).Select(e => e.preferredHeight).DefaultIfEmpty(0f).Max();
        }

        static IEnumerable<ILayoutElement> Elements(RectTransform rect)
        {
            return rect.gameObject.components.Where(c => c is Behaviour b && b.isActiveAndEnabled).OfType<ILayoutElement>();
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }

    // Hits the graphics of its canvas (while the canvas is enabled) that are raycast targets.
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isActiveAndEnabled)
                return;
            var graphics = canvas.GetComponentsInChildren<Graphic>();
            for (int i = 0; i < graphics.Length; i++)
            {
                var g = graphics[i];
                // depth is the graphic's index in this hierarchy walk, not the drawn depth that
                // Unity gives.
                if (g.isActiveAndEnabled && g.raycastTarget && g.canvas == canvas && g.Raycast(eventData.position, canvas.worldCamera))
                    resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, module = this, depth = i, sortingOrder = canvas.sortingOrder });
            }
        }
    }
}

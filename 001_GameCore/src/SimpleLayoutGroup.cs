/*
 * Stacks the active children one after another along a single axis, starting from the edge chosen
 * in EdgeAlign and separated by spacing. Each child's length along that axis is either its layout
 * preferred size or its current rect size. Unity's layout system calls SetLayoutVertical, which
 * clears the previously driven properties and then repositions the children. The total stacked
 * length is exposed as preferredHeight so that a parent layout or size fitter can size this
 * object. Enabling, disabling and size changes all request a layout rebuild.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode()]
public class SimpleLayoutGroup : UIBehaviour, ILayoutGroup
{
    [SerializeField]
    private RectTransform.Edge EdgeAlign = RectTransform.Edge.Top;
    [SerializeField]
    private float spacing;
    [SerializeField]
    private Style style;

    private enum Style
    {
        preferedSize = 0,
        actualSize = 1
    }

    /// <summary>
    /// Records which child properties this group drives. It is cleared at the start of every pass,
    /// so a child that is no longer active is released rather than staying locked.
    /// </summary>
    private DrivenRectTransformTracker m_Tracker;

    [System.NonSerialized]
    private RectTransform m_Rect;

    /// <summary>
    /// Accumulated stacked length from the last pass, and 0 before the first pass; preferredHeight
    /// returns it for both vertical and horizontal stacking.
    /// </summary>
    private float runningPosition = 0f;

    private RectTransform rectTransform
    {
        get
        {
            if (m_Rect == null)
                m_Rect = GetComponent<RectTransform>();
            return m_Rect;
        }
    }

    public float minWidth
    {
        get { return 0; }
    }

    /// <summary>
    /// Reports the current width, so this group never asks a parent for a different width.
    /// </summary>
    public float preferredWidth
    {
        get { return rectTransform.rect.size.x; }
    }

    public float flexibleWidth
    {
        get { return 0; }
    }

    public float minHeight
    {
        get { return 0; }
    }

    public float preferredHeight
    {
        get { return runningPosition; }
    }

    public float flexibleHeight
    {
        get { return 0; }
    }

    /// <summary>
    /// When several layout elements on one object report sizes, the one with the higher priority is
    /// used.
    /// </summary>
    public int layoutPriority
    {
        get { return 1; }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SetDirty();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Releases the driven properties so the children become editable again, then asks for a
        // rebuild so the parent layout drops this group's sizes.
        m_Tracker.Clear();
        LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
    }

    #region ILayoutController Interface
    public void SetLayoutHorizontal()
        {
        }

        /// <summary>
        /// All positioning happens in this vertical pass, which Unity runs after the horizontal
        /// passes, so both axes are handled here.
        /// </summary>
        public virtual void SetLayoutVertical()
        {
            m_Tracker.Clear();

            UpdateChildrenPosition();
        }
        #endregion

    protected override void OnRectTransformDimensionsChange()
    {
        SetDirty();
    }

    private void UpdateChildrenPosition()
    {
        Transform transform = this.transform;
        runningPosition = 0f;

        for (int i = 0; i < transform.childCount; i++)
        {
            RectTransform child = transform.GetChild(i).GetComponent<RectTransform>();

            if (IsActive() && child.gameObject.activeInHierarchy)
            {
                // Enable these to update live in editor.
                // However enabling them also exposes a Unity editor bug, where holding down of the
                // arrow keys instantly deletes the UI element in 2019 and up.
                if (IsVertical())
                {
                    // Only the stacking axis is driven; the child keeps control of its own
                    // cross-axis position and size.
                    m_Tracker.Add(this, child, DrivenTransformProperties.AnchoredPositionY);
                    m_Tracker.Add(this, child, DrivenTransformProperties.SizeDeltaY);
                }
                else
                {
                    m_Tracker.Add(this, child, DrivenTransformProperties.AnchoredPositionX);
                    m_Tracker.Add(this, child, DrivenTransformProperties.SizeDeltaX);
                }

                float size = 0;
                // Preferred size asks the child's layout components, while actual size keeps
                // whatever length the child already has.
                if (style == Style.preferedSize)
                    size = IsVertical() ? LayoutUtility.GetPreferredHeight(child) : LayoutUtility.GetPreferredWidth(child);
                else if (style == Style.actualSize)
                    size = IsVertical() ? child.rect.size.y : child.rect.size.x;

                // Anchors the child to the chosen edge at the current inset; for example, with
                // spacing 10 and sizes 40 and 60, the insets are 0 and 50 and the running position
                // ends at 120.
                child.SetInsetAndSizeFromParentEdge(EdgeAlign, runningPosition, size);
                runningPosition += size + spacing;
            }
        }

        // Drops the spacing added after the last child, so the example above yields 110; with no
        // active children the result is minus spacing.
        runningPosition -= spacing;
    }

    /// <summary>
    /// Top and Bottom stack along y, while Left and Right stack along x.
    /// </summary>
    private bool IsVertical()
    {
        return EdgeAlign == RectTransform.Edge.Bottom || EdgeAlign == RectTransform.Edge.Top;
    }

    protected void SetDirty()
    {
        // IsActive requires the component to be enabled and its object active, so hidden groups do
        // not queue rebuilds.
        if (!IsActive())
            return;

        LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
    }

    #region ILayoutElement Interface
    public void CalculateLayoutInputHorizontal() { }
    public void CalculateLayoutInputVertical() { }
   #endregion

}

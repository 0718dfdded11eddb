using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode()]
public class SimpleGridLayout : LayoutGroup
{
    [SerializeField]
    private bool alwaysCenter;
    [SerializeField]
    private int horizontalSpacing;
    [SerializeField]
    private int verticalSpacing;
    [SerializeField]
    private int columnsCount = 2;

    private float m_preferedHeight;

    #region ILayoutController Interface
    public override void SetLayoutHorizontal()
    {
    }

    public override void SetLayoutVertical()
    {
        m_Tracker.Clear();

        UpdateChildrenPosition();
    }

    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();
        SetDirty();
    }

    protected override void OnBeforeTransformParentChanged()
    {
        base.OnBeforeTransformParentChanged();
        SetDirty();
    }
    #endregion


    private void UpdateChildrenPosition()
    {
        int childCount = rectTransform.childCount;

        // subtract inactive elements from childCount
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeInHierarchy)
                childCount--;
        }

        int columnLayoutCount = alwaysCenter ? Mathf.Min(columnsCount, childCount) : columnsCount;

        float width = (rectTransform.rect.size.x - (columnLayoutCount - 1) * horizontalSpacing) / columnLayoutCount;
        float runningPosY = 0; //Running vertical position
        float runningHeight = 0;   // Length of tallest child in this row

        int itemsAdded = 0;
        for (int i = 0; i < rectTransform.childCount; i++)
        {
            RectTransform child = rectTransform.GetChild(i).GetComponent<RectTransform>();

            if (IsActive() && child.gameObject.activeInHierarchy)
            {
                itemsAdded++;
                // Enable these to update live in editor.
                // However enabling them also exposes a Unity editor bug, where holding down of the
                // arrow keys instantly deletes the UI element in 2019 and up.
                m_Tracker.Add(this, child, DrivenTransformProperties.AnchoredPositionX);
                m_Tracker.Add(this, child, DrivenTransformProperties.AnchoredPositionY);
                m_Tracker.Add(this, child, DrivenTransformProperties.SizeDeltaX);
                m_Tracker.Add(this, child, DrivenTransformProperties.AnchorMin);
                m_Tracker.Add(this, child, DrivenTransformProperties.AnchorMax);
                m_Tracker.Add(this, child, DrivenTransformProperties.Pivot);

                int Pos = (itemsAdded - 1) % columnLayoutCount;
                if (Pos == 0 && itemsAdded > 1)
                {
                    //Subtract all height from this row and we are at the next vertical position
                    runningPosY -= runningHeight + verticalSpacing;
                    // Because we are at the start of the row we can now set the need height for it too.
                    runningHeight = 0;  // New critical height, until all items of a row are added.
                }

                // set the critcha height for current row/position
                runningHeight = Mathf.Max(runningHeight, child.rect.size.y);

                float xPos = Pos * (width + horizontalSpacing);
                //Now we can set the elemnts position
                child.anchoredPosition = new Vector2(xPos, runningPosY);
                child.sizeDelta = new Vector2(width, child.sizeDelta.y);

                child.anchorMin = new Vector2(0, 1);
                child.anchorMax = new Vector2(0, 1);
                child.pivot = new Vector2(0, 1);
            }
        }

        //after the last element, we must make the running vertival height return its full height... 
        runningPosY -= runningHeight;

        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, runningPosY * -1);
        m_preferedHeight = runningPosY * -1;
    }

    #region ILayoutElement Interface
    public override void CalculateLayoutInputVertical()
    {
    }

    public override float preferredHeight
    {
        get { return m_preferedHeight; }
    }
    #endregion


}

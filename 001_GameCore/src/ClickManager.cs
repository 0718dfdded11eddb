/*
 * Turns per-finger presses into clicks on IClickable objects. A press over an object records the
 * finger's start position and stores a (clickable, finger) pair; a release over that same object
 * while the pair still exists fires OnClicked. Moving too far from the start cancels the pair, and
 * any pairs left at release just get OnClickUp. Every press and release is also broadcast to the
 * listener set.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClickManager
{
    #region Structures
    private struct ClickKeyPair
    {
        public IClickable clickable;
        public int fingerId;

        public ClickKeyPair(IClickable clickable, int fingerId)
        {
            this.clickable = clickable;
            this.fingerId = fingerId;
        }
    }
    #endregion

    #region Variables
    /// <summary>
    /// Fraction of the screen diagonal a finger may travel before a press stops counting as a
    /// click; on 1920x1080 the diagonal is about 2202.9 px, giving about 73.4 px.
    /// </summary>
    private const float DRAG_PERCENTAGE = 0.0333f;
    private float maxScreenMoveDist;

    private InputListenerSet listeners;
    private List<ClickKeyPair> activeClickables = new List<ClickKeyPair>();
    private Dictionary<int, Vector3> clickStartPositions = new Dictionary<int, Vector3>();
    #endregion

    #region Contructor
    public ClickManager(InputListenerSet listeners)
    {
        this.listeners = listeners;
        // Screen size is read once here, so the threshold stays as computed at construction.
        maxScreenMoveDist = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) * DRAG_PERCENTAGE;
    }
    #endregion

    #region Public
    public void OnTouchDown(TouchData touchData)
    {
        listeners.OnClickDown(touchData);
    }

    public void OnTouchUp(TouchData touchData)
    {
        listeners.OnClickUp(touchData);

        // Walks backwards so RemoveAt doesn't skip entries; anything still pressed by this finger
        // was released away from it, so it gets OnClickUp but never OnClicked.
        for(int i = activeClickables.Count - 1; i >= 0; --i)
        {
            if(activeClickables[i].fingerId == touchData.FingerID)
            {
                activeClickables[i].clickable.OnClickUp(touchData);
                activeClickables.RemoveAt(i);
            }
        }
    }

    public void OnTouchMoved(TouchData touchData)
    {
        // Removing the start position makes this check fire at most once per press; the finger's
        // pressed clickables are released and dropped so a later release over them can't click.
        if (clickStartPositions.ContainsKey(touchData.FingerID) && Vector3.Distance(touchData.ScreenPosition, clickStartPositions[touchData.FingerID]) > maxScreenMoveDist)
        {
            clickStartPositions.Remove(touchData.FingerID);

            for (int i = activeClickables.Count - 1; i >= 0; --i)
            {
                if (activeClickables[i].fingerId == touchData.FingerID)
                {
                    activeClickables[i].clickable.OnClickUp(touchData);
                    activeClickables.RemoveAt(i);
                }
            }
        }
    }

    public void OnTouchDownHit(IClickable clickable, TouchData touchData)
    {
        // Recorded even with no clickable, so movement is measured for every press.
        clickStartPositions[touchData.FingerID] = touchData.ScreenPosition;

        if (clickable != null)
        {
            clickable.OnClickDown(touchData);
            activeClickables.Add(new ClickKeyPair(clickable, touchData.FingerID));
        }
    }

    public void OnTouchUpHit(IClickable clickable, TouchData touchData)
    {
        clickStartPositions.Remove(touchData.FingerID);

        if (clickable != null)
        {
            clickable.OnClickUp(touchData);

            // Struct Contains compares field by field, so only the same clickable pressed by the
            // same finger matches; pressing A and releasing over B gives B OnClickUp but no click.
            if(activeClickables.Contains(new ClickKeyPair(clickable, touchData.FingerID)))
            {
                clickable.OnClicked(touchData);
                activeClickables.Remove(new ClickKeyPair(clickable, touchData.FingerID));
            }
        }
    }
    #endregion
}

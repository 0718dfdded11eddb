/*
 * Lets a scene object hear every press and release anywhere on screen: while enabled it sits in
 * the shared InputListenerSet, and ClickManager's broadcasts are re-raised as Inspector events
 * carrying the full TouchData.
 */
using UnityEngine;

public class ClickListener : MonoBehaviour, IClickListener
{
    #region Variables
    public InputListenerSet listeners;
    public TouchDataEvent onClickDown;
    public TouchDataEvent onClickUp;
    #endregion

    #region Unity Methods
    private void OnEnable()
    {
        AddListener();
    }

    private void OnDisable()
    {
        RemoveListener();
    }
    #endregion

    #region Interface - IInputListener
    public void AddListener()
    {
        // The cast picks the click registration; the same set also takes drag, hold and
        // multi-touch listeners.
        listeners.AddListener((IClickListener)this);
    }

    public void RemoveListener()
    {
        listeners.RemoveListener((IClickListener)this);
    }
    #endregion

    #region Interface - IClickListener
    public void OnClickDown(TouchData touchData)
    {
        onClickDown.Invoke(touchData);
    }

    public void OnClickUp(TouchData touchData)
    {
        onClickUp.Invoke(touchData);
    }
    #endregion
}

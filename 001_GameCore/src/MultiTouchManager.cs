/*
 * Forwards InputManager's per-frame touch counts to the listener set, keeping no state beyond that
 * set.
 */
using UnityEngine;

public class MultiTouchManager
{
    #region Variables
    private InputListenerSet listeners;
    #endregion

    #region Contructor
    public MultiTouchManager(InputListenerSet listeners)
    {
        this.listeners = listeners;
    }
    #endregion

    #region Public
    public void OnMultiTouchDown(int touchCount)
    {
        listeners.OnMultiTouchDown(touchCount);
    }

    public void OnMultiTouchUp(int touchCount)
    {
        listeners.OnMultiTouchUp(touchCount);
    }
    #endregion
}

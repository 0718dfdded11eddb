/*
 * Lets a scene object react to the number of fingers: while enabled it registers in the shared
 * InputListenerSet and re-raises each multi-touch down or up broadcast as an Inspector event
 * carrying the count.
 */
using UnityEngine;

public class MultiTouchListener : MonoBehaviour, IMultiTouchListener
{
    #region Variables
    public InputListenerSet listeners;
    [SerializeField] private IntEvent onTouchDown;
    [SerializeField] private IntEvent onTouchUp;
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
        listeners.AddListener((IMultiTouchListener)this);
    }

    public void RemoveListener()
    {
        listeners.RemoveListener((IMultiTouchListener)this);
    }
    #endregion

    #region Interface - IMultiTouchListener
    /// <summary>
    /// touchCount is the frame's total touch count, not how many began; InputManager sends it at
    /// most once per frame.
    /// </summary>
    public void OnMultiTouchDown(int touchCount)
    {
        onTouchDown.Invoke(touchCount);
    }

    public void OnMultiTouchUp(int touchCount)
    {
        onTouchUp.Invoke(touchCount);
    }
    #endregion
}

/*
 * Lets a scene object track holding anywhere on screen: while enabled it registers in the shared
 * InputListenerSet and re-raises HoldManager's broadcasts as Inspector events with the screen
 * position. HoldManager sends start on each touch down and hold on each moved or stationary frame
 * not over UI.
 */
using UnityEngine;

public class HoldListener : MonoBehaviour, IHoldListener
{
    #region Variables
    public InputListenerSet listeners;
    [SerializeField] private Vector3Event onHold;
    [SerializeField] private Vector3Event onHoldStarted;
    [SerializeField] private Vector3Event onHoldEnded;
    #endregion

    #region Unity Methods
    /// <summary>
    /// Registration follows the enabled state, so a disabled object hears no hold broadcasts.
    /// </summary>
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
        listeners.AddListener((IHoldListener)this);
    }

    public void RemoveListener()
    {
        listeners.RemoveListener((IHoldListener)this);
    }
    #endregion

    #region Interface - IHoldListener
    public void OnHold(TouchData touchData)
    {
        onHold.Invoke(touchData.ScreenPosition);
    }

    public void OnHoldEnded(TouchData touchData)
    {
        onHoldEnded.Invoke(touchData.ScreenPosition);
    }

    public void OnHoldStarted(TouchData touchData)
    {
        onHoldStarted.Invoke(touchData.ScreenPosition);
    }
    #endregion
}

/*
 * Lets a scene object follow every drag gesture on screen, not just drags on itself: while enabled
 * it sits in the shared InputListenerSet, and DragManager's start, move and stop broadcasts are
 * re-raised as Inspector events with the screen position and, for move and stop, the frame time.
 */
using UnityEngine;

public class DragListener : MonoBehaviour, IDragListener
{
    #region Variables
    public InputListenerSet listeners;
    [SerializeField] private DragEvent onDrag;
    [SerializeField] private DragEvent onDragStop;
    [SerializeField] private Vector3Event onDragStart;
    #endregion

    #region Unity Methods
    /// <summary>
    /// Registration follows the enabled state, so a disabled object receives nothing and
    /// re-enabling registers it again.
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
        listeners.AddListener((IDragListener)this);
    }

    public void RemoveListener()
    {
        listeners.RemoveListener((IDragListener)this);
    }
    #endregion

    #region Interface - IDragListener
    public void OnDragStart(Vector3 screenPosition)
    {
        onDragStart.Invoke(screenPosition);
    }

    public void OnDrag(Vector3 screenPosition, float deltaTime)
    {
        onDrag.Invoke(screenPosition, deltaTime);
    }

    public void OnDragStop(Vector3 screenPosition, float deltaTime)
    {
        onDragStop.Invoke(screenPosition, deltaTime);
    }
    #endregion
}

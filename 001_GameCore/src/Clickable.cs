/*
 * Turns click callbacks into parameterless Inspector events for press, release and completed
 * click, discarding the TouchData.
 */
using UnityEngine;
using UnityEngine.Events;

public class Clickable : BaseInteractable, IClickable
{
    [SerializeField] private UnityEvent clickDown;
    [SerializeField] private UnityEvent clickUp;
    [SerializeField] private UnityEvent click;

    #region Public
    public void OnClickDown(TouchData touchData)
    {
        clickDown.Invoke();
    }

    public void OnClickUp(TouchData touchData)
    {
        clickUp.Invoke();
    }

    /// <summary>
    /// ClickManager raises this only when release lands on the object this finger pressed.
    /// </summary>
    public void OnClicked(TouchData touchData)
    {
        click.Invoke();
    }
    #endregion
}

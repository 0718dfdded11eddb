/*
 * Moves its GameObject with the finger while keeping its depth from the main camera. On start it
 * records the object's screen-space depth and the offset between the touch's world point and the
 * object, so it doesn't jump under the finger; each move and the stop place it at the touch's
 * world point minus that offset. Besides Inspector events it raises C# events carrying itself on
 * start and stop.
 */
using UnityEngine;
using UnityEngine.Events;

public class Draggable : BaseInteractable, IDraggable
{
	public delegate void DragEvent(Draggable draggable);
	public event DragEvent OnDragStarted;
	public event DragEvent OnDragStopped;

	public bool blocksRaycasts;
	[SerializeField] private UnityEvent dragStart;
	[SerializeField] private UnityEvent drag;
	[SerializeField] private UnityEvent dragStop;
	private Vector3 offset;
	protected float screenZPos;

	public bool IsSingleTouch { get; set; }
	public virtual bool BlocksRaycasts { get { return blocksRaycasts; } }

	/// <summary>
	/// Unregisters from the static DragManager so no stored pair keeps calling this object.
	/// </summary>
	protected virtual void OnDestroy()
	{
		InputManager.dragManager.ForceRemoveDraggable(this);
	}

	public virtual void OnDrag(TouchData touchData, float deltaTime)
	{
		Vector3 draggingScreenPosition = touchData.ScreenPosition.With(z: screenZPos);
		Vector3 position = Camera.main.ScreenToWorldPoint(draggingScreenPosition);

		transform.position = position - offset;
        drag.Invoke();
    }

	public virtual void OnDragStart(TouchData touchData)
	{
		// Only the object's world z is used, taking the depth of the point (0, 0, z).
		screenZPos = Camera.main.WorldToScreenPoint(new Vector3(0, 0, transform.position.z)).z;
		Vector3 draggingScreenPosition = touchData.ScreenPosition.With(z: screenZPos);
		Vector3 position = Camera.main.ScreenToWorldPoint(draggingScreenPosition);

		offset = position - transform.position;
		transform.position = position - offset;
        dragStart.Invoke();

        if(OnDragStarted != null)
        {
            OnDragStarted(this);
        }
    }

	public virtual void OnDragStop(TouchData touchData, float deltaTime)
	{
		Vector3 draggingScreenPosition = touchData.ScreenPosition.With(z: screenZPos);
		Vector3 position = Camera.main.ScreenToWorldPoint(draggingScreenPosition);

		transform.position = position - offset;
        dragStop.Invoke();

        if (OnDragStopped != null)
        {
            OnDragStopped(this);
        }
    }
}

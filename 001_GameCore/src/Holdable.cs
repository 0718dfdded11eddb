/*
 * Raises Inspector events when HoldManager reports a finger entering or leaving the object;
 * BlocksRaycasts stops InputManager from handling objects further along the ray.
 */
using UnityEngine;
using UnityEngine.Events;

public class Holdable : BaseInteractable, IHoldable
{
	public bool blocksRaycasts;
    [SerializeField] private UnityEvent onHoldStarted;
    [SerializeField] private UnityEvent onHoldEnded;

    public bool BlocksRaycasts { get { return blocksRaycasts; } }

	public void OnTouchExit(TouchData touchData)
    {
        onHoldEnded.Invoke();
    }

	public void OnTouchEnter(TouchData touchData)
    {
        onHoldStarted.Invoke();
    }
}

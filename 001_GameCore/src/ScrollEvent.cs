/*
 * UnityEvent subclass that carries a Vector2 scroll value to its listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ScrollEvent : UnityEvent<Vector2>
{
}

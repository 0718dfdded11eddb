using UnityEngine;

// Told of every drag's screen positions, through an InputListenerSet.
public interface IDragListener
{
    void OnDragStart(Vector3 screenPosition);
    void OnDrag(Vector3 screenPosition, float deltaTime);
    void OnDragStop(Vector3 screenPosition, float deltaTime);
}

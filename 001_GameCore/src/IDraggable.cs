// Something a touch can drag (found on the collider InputManager's ray hits).
public interface IDraggable
{
    bool IsSingleTouch { get; set; }
    bool BlocksRaycasts { get; }
    void OnDragStart(TouchData touchData);
    void OnDrag(TouchData touchData, float deltaTime);
    void OnDragStop(TouchData touchData, float deltaTime);
}

// Something a touch can hold (found on the collider InputManager's ray hits): told when a touch enters and leaves it.
public interface IHoldable
{
    bool BlocksRaycasts { get; }
    void OnTouchEnter(TouchData touchData);
    void OnTouchExit(TouchData touchData);
}

// Something a touch can click (found on the collider InputManager's ray hits): down, up, and clicked when up on the same thing.
public interface IClickable
{
    void OnClickDown(TouchData touchData);
    void OnClickUp(TouchData touchData);
    void OnClicked(TouchData touchData);
}

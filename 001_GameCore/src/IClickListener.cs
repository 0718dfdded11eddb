// Told of every touch down and up, through an InputListenerSet.
public interface IClickListener
{
    void OnClickDown(TouchData touchData);
    void OnClickUp(TouchData touchData);
}

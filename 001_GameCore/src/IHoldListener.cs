// Told of every hold, through an InputListenerSet.
public interface IHoldListener
{
    void OnHoldStarted(TouchData touchData);
    void OnHold(TouchData touchData);
    void OnHoldEnded(TouchData touchData);
}

// Told how many touches there are when one begins or ends, through an InputListenerSet.
public interface IMultiTouchListener
{
    void OnMultiTouchDown(int touchCount);
    void OnMultiTouchUp(int touchCount);
}

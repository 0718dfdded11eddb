/*
 * Something on the load screen that shows how far a scene load has come, from 0 to 1.
 */
public interface ILoadProgressDisplay
{
    void UpdateProgress(float progress);
}

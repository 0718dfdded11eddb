/*
 * Marks a component that the player interacts with through the input managers.
 */
public interface IInteractable
{
}

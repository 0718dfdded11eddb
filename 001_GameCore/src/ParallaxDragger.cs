/// <summary>
/// Subclass of BaseDraggable with no members of its own.
/// </summary>
public class ParallaxDragger : BaseDraggable
{
}

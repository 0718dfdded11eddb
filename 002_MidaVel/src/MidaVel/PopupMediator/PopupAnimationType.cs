/*
 * Directions in which a popup animates in or out.
 */
namespace MidaVel.PopupMediator
{
	public enum PopupAnimationType
	{
		InFromTop,
		InFromBottom,
		OutToTop,
		OutToBottom
	}
}

/*
 * Popup lifecycle events: opening, closing, and closing finished.
 */
namespace MidaVel.PopupMediator
{
	public enum PopupEventType
	{
		OnOpenPopup,
		OnClosePopup,
		OnClosedPopup
	}
}

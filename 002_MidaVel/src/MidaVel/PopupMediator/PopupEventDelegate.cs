/*
 * Callback signature that receives a popup event type and the affected popup.
 */
namespace MidaVel.PopupMediator
{
	public delegate void PopupEventDelegate(PopupEventType popupEventType, Popup popup);
}

/*
 * Pairs a popup name and an event type with the delegate to call. The fields are internal, so only
 * this assembly reads them.
 */
namespace MidaVel.PopupMediator
{
    public class PopupEventData
    {
        internal string popupName;
        internal PopupEventType type;
        internal PopupEventDelegate OnEvent;

        public PopupEventData(string popupName, PopupEventType type, PopupEventDelegate OnEvent)
        {
            this.popupName = popupName;
            this.type = type;
            this.OnEvent = OnEvent;
        }
    }
}

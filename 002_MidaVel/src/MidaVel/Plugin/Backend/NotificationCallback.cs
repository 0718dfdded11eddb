/*
 * Delegate types for notification handlers, with or without the notification's name.
 */
namespace MidaVel.Plugin.Backend
{
	public delegate void NotificationCallback(object payload);
	
	public delegate void NamedNotificationCallback(string notification,object payload);
}

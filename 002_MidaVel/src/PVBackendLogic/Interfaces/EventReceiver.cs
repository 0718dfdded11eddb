/*
 * The addressee of a return event. Only a server emits return events; this client names none.
 */
namespace PVBackendLogic.Interfaces
{
	public enum EventReceiver
	{
	}
}

/*
 * What game events and timers may read: the loaded resources by name ("player" is the live player
 * object).
 */
namespace PVBackendLogic.Interfaces
{
	public interface IGameEventData
	{
		object GetObjectData(string key);
	}
}

/*
 * An event the game sends to the backend. Execute checks it against the backend's data and returns
 * the player events that carry out its change; none when it changes nothing.
 */
using System.Collections.Generic;

namespace PVBackendLogic.Interfaces
{
	public interface IGameEvent
	{
		IEnumerable<IPlayerEvent> Execute(IGameEventData data);
	}
}

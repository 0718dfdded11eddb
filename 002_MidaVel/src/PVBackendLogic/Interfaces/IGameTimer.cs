/*
 * A rule that the backend runs once a second; it returns the player events that are due at that
 * time.
 */
using System.Collections.Generic;

namespace PVBackendLogic.Interfaces
{
	public interface IGameTimer
	{
		IEnumerable<IPlayerEvent> Tick(IGameEventData data, long time);
	}
}

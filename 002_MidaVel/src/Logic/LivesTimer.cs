/*
 * Lives regeneration: each tick runs UpdateLivesEvent, which gives back the lives that are due.
 */
using System.Collections.Generic;
using Logic.Events;
using PVBackendLogic.Interfaces;

namespace Logic
{
	public class LivesTimer : IGameTimer
	{
		public IEnumerable<IPlayerEvent> Tick(IGameEventData data, long time)
		{
			return new UpdateLivesEvent().Execute(data);
		}
	}
}

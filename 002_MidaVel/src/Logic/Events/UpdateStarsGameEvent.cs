/*
 * Adds changeBy to the stars collected for the star quest.
 */
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

namespace Logic.Events
{
	public class UpdateStarsGameEvent : BaseEvent
	{
		public int changeBy;

		public override void Execute(IPlayerEventData data)
		{
			((Player)data.GetObjectData("player")).starsCollected += changeBy;
		}
	}
}

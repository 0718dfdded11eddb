/*
 * Sets the stars still to be shown flying to the star quest (0 once they have been shown).
 */
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

namespace Logic.Events
{
	public class newStarEvent : BaseEvent
	{
		public int newStar;

		public override void Execute(IPlayerEventData data)
		{
			((Player)data.GetObjectData("player")).newStars = newStar;
		}
	}
}

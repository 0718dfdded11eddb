/*
 * The star-quest chest has enough stars: it is unlocked until its rewards are taken.
 */
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

namespace Logic.Events
{
	public class UnlockChestGameEvent : BaseEvent
	{
		public override void Execute(IPlayerEventData data)
		{
			((Player)data.GetObjectData("player")).starQuestChestUnlocked = true;
		}
	}
}

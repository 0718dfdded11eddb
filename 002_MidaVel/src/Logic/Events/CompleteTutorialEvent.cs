/*
 * The tutorial of the level being played (by progress) is completed and is not shown again.
 */
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

namespace Logic.Events
{
	public class CompleteTutorialEvent : BaseEvent
	{
		public override void Execute(IPlayerEventData data)
		{
			var player = (Player)data.GetObjectData("player");
			if (!player.tutorialIdxPlayed.Contains(player.progress))
			{
				player.tutorialIdxPlayed.Add(player.progress);
			}
		}
	}
}

/*
 * A level starts: it takes a life, which a win gives back (EndLevelEvent), so a lost or quit level
 * costs one. Taking one from full lives starts the regeneration interval.
 */
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

namespace Logic.Events
{
	public class StartLevelEvent : BaseEvent
	{
		public int levelID;
		public int preGameBoostersUsed;

		public override void Execute(IPlayerEventData data)
		{
			var player = (Player)data.GetObjectData("player");
			var gameSettings = (GameSettings)data.GetObjectData("gameSettings");
			if (player.life >= gameSettings.maxLives)
			{
				player.lifeTimer = GetTime;
			}
			if (player.life > 0)
			{
				player.life--;
			}
		}
	}
}

/*
 * Gives back one life for each lifeInterval passed since lifeTimer, up to maxLives, and moves
 * lifeTimer on by the intervals used. Changes nothing while none is due.
 */
using System;
using System.Collections.Generic;
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

namespace Logic.Events
{
	public class UpdateLivesEvent : BaseEvent
	{
		public override IEnumerable<IPlayerEvent> Execute(IGameEventData data)
		{
			var player = (Player)data.GetObjectData("player");
			var gameSettings = (GameSettings)data.GetObjectData("gameSettings");
			if (player.life < gameSettings.maxLives && GetTime - player.lifeTimer >= gameSettings.lifeInterval)
			{
				return base.Execute(data);
			}
			return new IPlayerEvent[0];
		}

		public override void Execute(IPlayerEventData data)
		{
			var player = (Player)data.GetObjectData("player");
			var gameSettings = (GameSettings)data.GetObjectData("gameSettings");
			long due = (GetTime - player.lifeTimer) / gameSettings.lifeInterval;
			player.life = (int)Math.Min(gameSettings.maxLives, player.life + due);
			player.lifeTimer += due * gameSettings.lifeInterval;
		}
	}
}

/*
 * Fills the lives up to maxLives; unless free, for refillLivesCost coins (refused without them).
 */
using System.Collections.Generic;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

namespace Logic.Events
{
	public class LivesRefillEvent : BaseEvent
	{
		public bool isFree;

		public override IEnumerable<IPlayerEvent> Execute(IGameEventData data)
		{
			var player = (Player)data.GetObjectData("player");
			var gameSettings = (GameSettings)data.GetObjectData("gameSettings");
			// This check runs before base.Execute is reached, so a paid refill without enough
			// coins throws PVException. With refillLivesCost 100 and 80 coins it throws, while a
			// free refill skips the check.
			if (!isFree && player.inventory["coins"] < gameSettings.refillLivesCost)
			{
				throw new PVException("Not enough coins to refill lives");
			}
			return base.Execute(data);
		}

		public override void Execute(IPlayerEventData data)
		{
			var player = (Player)data.GetObjectData("player");
			var gameSettings = (GameSettings)data.GetObjectData("gameSettings");
			// Lives are set to the maximum whatever their count, so 2 of 5 become 5, and lifeTimer
			// is left as it is.
			player.life = gameSettings.maxLives;
			if (!isFree)
			{
				player.inventory.UpdateInventoryItem("coins", -gameSettings.refillLivesCost);
			}
		}
	}
}

/*
 * A level is won: the next level opens, the level bonus (60 coins and 2 a power piece made) and
 * the stars are added, and the life the level took is given back.
 */
using System;
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

namespace Logic.Events
{
	public class EndLevelEvent : BaseEvent
	{
		public int level;
		public EndGameData endGameData;

		public override void Execute(IPlayerEventData data)
		{
			var player = (Player)data.GetObjectData("player");
			var gameSettings = (GameSettings)data.GetObjectData("gameSettings");
			player.progress = level + 1;
			player.inventory.UpdateInventoryItem("coins", 60 + 2 * endGameData.specialPiecesCreated);
			player.starsCollected += endGameData.stars;
			player.life = Math.Min(gameSettings.maxLives, player.life + 1);
		}
	}
}

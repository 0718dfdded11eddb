/*
 * The star-quest chest is opened: each reward item is added rewardsCount[i] times, the chest locks
 * again and its stars (chestUnlockAt) are used up.
 */
using System;
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

namespace Logic.Events
{
	public class GetChestRewards : BaseEvent
	{
		/// <summary>
		/// Inventory id of each Player.playerItems value.
		/// </summary>
		private static readonly string[] ItemIds = { "coins", "BoosterArrow", "BoosterBomb", "BoosterAcorn", "PowerupDrill", "PowerupTornado", "PowerupShuriken", "PowerupTimeTurner", "PowerupWreckingBall", "PowerupKatana" };

		public Player.playerItems[] rewards;
		public int[] rewardsCount;

		public override void Execute(IPlayerEventData data)
		{
			var player = (Player)data.GetObjectData("player");
			var gameSettings = (GameSettings)data.GetObjectData("gameSettings");
			for (int i = 0; i < rewards.Length; i++)
			{
				player.inventory.UpdateInventoryItem(ItemIds[(int)rewards[i]], rewardsCount[i]);
			}
			player.starQuestChestUnlocked = false;
			player.starsCollected = Math.Max(0, player.starsCollected - gameSettings.chestUnlockAt);
		}
	}
}

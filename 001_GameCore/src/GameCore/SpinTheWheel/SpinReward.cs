/*
 * Reward asset that turns a chosen item type and count into a backend inventory update.
 * ApplyReward records rewardNumber under the key matching ItemType in a new Inventory, publishes
 * that inventory as an InventoryChangeEvent, then dispatches the daily-spin-finished notification.
 */
using MidaVel.GameTemplate.Rewards;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Interfaces;
using UnityEngine;

namespace GameCore.SpinTheWheel
{
	[CreateAssetMenu(menuName = "Spin The Wheel/Create Reward")]
	public class SpinReward : Reward
	{
		/// <summary>
		/// Amount credited for the item; for example, 5 with ItemType COINS records 5 under the
		/// coins key.
		/// </summary>
		public int rewardNumber = 1;
		public Player.playerItems ItemType;

		public override void ApplyReward()
		{
			Debug.Log("Won " + rewardNumber + " " + ItemType);
			
			Inventory inventory = new Inventory();
			
			// Each item type maps to one fixed inventory key string, so changing a string credits
			// a different key.
			switch(ItemType)
			{
				case Player.playerItems.BOOSTER_1:
					inventory.UpdateInventoryItem("BoosterArrow", rewardNumber);
					break;
				case Player.playerItems.BOOSTER_2:
					inventory.UpdateInventoryItem("BoosterBomb", rewardNumber);
					break;
				case Player.playerItems.BOOSTER_3:
					inventory.UpdateInventoryItem("BoosterAcorn", rewardNumber);
					break;
				case Player.playerItems.POWERUP_1:
					inventory.UpdateInventoryItem("PowerupDrill", rewardNumber);
					break;
				case Player.playerItems.POWERUP_2:
					inventory.UpdateInventoryItem("PowerupTornado", rewardNumber);
					break;
				case Player.playerItems.POWERUP_3:
					inventory.UpdateInventoryItem("PowerupShuriken", rewardNumber);
					break;
				case Player.playerItems.POWERUP_4:
					inventory.UpdateInventoryItem("PowerupTimeTurner", rewardNumber);
					break;
				case Player.playerItems.POWERUP_5:
					inventory.UpdateInventoryItem("PowerupWreckingBall", rewardNumber);
					break;
				case Player.playerItems.POWERUP_6:
					inventory.UpdateInventoryItem("PowerupKatana", rewardNumber);
					break;
				case Player.playerItems.COINS:
					inventory.UpdateInventoryItem("coins", rewardNumber);
					break;
				// Item types without a case add nothing, yet both notifications below are still
				// sent.
				default:
					break;
			}

			Notifications.Instance.DispatchGameEvent(new PVBackendLogic.Events.InventoryChangeEvent()
			{
				inventoryChange = inventory
			});
			
			Notifications.Instance.Dispatch("Daily Spin Finished");
			
		}
	}
}

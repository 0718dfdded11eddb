/*
 * Adds each count of inventoryChange to the player's inventory; a negative count spends. Refused
 * when any count would fall below zero, so nothing is spent that the player lacks.
 */
using System.Collections.Generic;
using System.Linq;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Interfaces;

namespace PVBackendLogic.Events
{
	public class InventoryChangeEvent : BaseEvent
	{
		public Inventory inventoryChange;

		public override IEnumerable<IPlayerEvent> Execute(IGameEventData data)
		{
			Inventory inventory = ((CommonPlayer)data.GetObjectData("player")).inventory;
			if (inventoryChange.contents.Any(item => inventory[item.Key] + item.Value < 0))
			{
				throw new PVException("Not enough items for inventory change");
			}
			return base.Execute(data);
		}

		public override void Execute(IPlayerEventData data)
		{
			Inventory inventory = ((CommonPlayer)data.GetObjectData("player")).inventory;
			foreach (var item in inventoryChange.contents)
			{
				inventory.UpdateInventoryItem(item.Key, item.Value);
			}
		}
	}
}

/*
 * Item counts by item id ("coins", "BoosterBomb", "PowerupDrill", ...): the player's inventory, or
 * a change to it in which each count is added to the player's.
 */
using System.Collections.Generic;

namespace MidaVel.Plugin.Backend
{
	public class Inventory
	{
		public Dictionary<string, int> contents = new Dictionary<string, int>();

		public Inventory()
		{
		}

		public Inventory(Inventory inventory)
		{
			contents = new Dictionary<string, int>(inventory.contents);
		}

		/// <summary>
		/// An item not listed counts 0.
		/// </summary>
		public int this[string itemId]
		{
			get { return contents.TryGetValue(itemId, out int count) ? count : 0; }
		}

		public static Inventory GetEmptyInventory()
		{
			return new Inventory();
		}

		/// <summary>
		/// Adds amount to the item's count, or sets the count to it when replace is true. An item
		/// not listed yet is left out when addIfMissing is false.
		/// </summary>
		public void UpdateInventoryItem(string itemId, int amount, bool replace = false, bool addIfMissing = true)
		{
			if (addIfMissing || contents.ContainsKey(itemId))
			{
				contents[itemId] = replace ? amount : this[itemId] + amount;
			}
		}
	}
}

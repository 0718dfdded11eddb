/*
 * The part of a player that the backend library knows: the item counts by item id.
 */
using MidaVel.Plugin.Backend;

namespace PVBackendLogic
{
	public class CommonPlayer
	{
		public Inventory inventory = new Inventory();
	}
}

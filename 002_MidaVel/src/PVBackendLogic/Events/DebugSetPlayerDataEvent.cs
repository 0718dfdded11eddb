/*
 * Sets one player member by name (a cheat): key "progress", "life", "vp", ...
 */
using PVBackendLogic.Interfaces;

namespace PVBackendLogic.Events
{
	public class DebugSetPlayerDataEvent : BaseEvent
	{
		public string key;
		public object value;

		public override void Execute(IPlayerEventData data)
		{
			data.SetPlayerData(key, value);
		}
	}
}

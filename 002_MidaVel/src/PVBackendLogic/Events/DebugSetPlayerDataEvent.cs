/*
 * Sets one player member by name: "progress", "life", "vp" (cheats), "music", "sound" (settings), ...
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

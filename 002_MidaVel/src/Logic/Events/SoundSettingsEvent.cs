/*
 * Turns the player's music or sound (key "music" or "sound") on or off.
 */
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

namespace Logic.Events
{
	public class SoundSettingsEvent : BaseEvent
	{
		public string key;
		public bool on;

		public override void Execute(IPlayerEventData data)
		{
			data.SetPlayerData(key, on);
		}
	}
}

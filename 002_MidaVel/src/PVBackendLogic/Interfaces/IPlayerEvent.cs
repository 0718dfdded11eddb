/*
 * One change to the player, run by the backend after a game event or a timer produced it.
 */
namespace PVBackendLogic.Interfaces
{
	public interface IPlayerEvent
	{
		long Time { set; }

		void Execute(IPlayerEventData data);
	}
}

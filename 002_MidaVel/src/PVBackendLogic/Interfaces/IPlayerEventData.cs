/*
 * What player events may use: the game events' reads, and writing a player member by name.
 */
namespace PVBackendLogic.Interfaces
{
	public interface IPlayerEventData : IGameEventData
	{
		void SetPlayerData(string dataKey, object value);
	}
}

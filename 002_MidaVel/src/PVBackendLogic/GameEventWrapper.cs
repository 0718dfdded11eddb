/*
 * One entry of the event log: the event with its type name, the game's event version and its time.
 */
using PVBackendLogic.Interfaces;

namespace PVBackendLogic
{
	public class GameEventWrapper
	{
		public string type;
		public string version;
		public long time;
		public IGameEvent evt;

		public GameEventWrapper(IGameEvent evt, string eventVersion, long time)
		{
			this.type = evt.GetType().FullName;
			this.version = eventVersion;
			this.time = time;
			this.evt = evt;
		}
	}
}

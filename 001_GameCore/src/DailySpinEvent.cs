/*
 * The daily spin was used: the time to the next spin counts from now.
 */
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

public class DailySpinEvent : BaseEvent
{
	public override void Execute(IPlayerEventData data)
	{
		((Player)data.GetObjectData("player")).dailySpinTimestamp = GetTime;
	}
}

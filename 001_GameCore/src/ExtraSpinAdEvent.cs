/*
 * Sets whether an extra spin for watching an ad is offered.
 */
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

public class ExtraSpinAdEvent : BaseEvent
{
	public bool available;

	public ExtraSpinAdEvent(bool available)
	{
		this.available = available;
	}

	public override void Execute(IPlayerEventData data)
	{
		((Player)data.GetObjectData("player")).extraSpinAdAvailable = available;
	}
}

/*
 * Reports whether the spin was an extra one. Nothing in the player depends on it, so it is only
 * logged.
 */
using System.Collections.Generic;
using PVBackendLogic.Events;
using PVBackendLogic.Interfaces;

public class ExtraSpinEvent : BaseEvent
{
	public bool extraSpin;

	public ExtraSpinEvent(bool extraSpin)
	{
		this.extraSpin = extraSpin;
	}

	public override IEnumerable<IPlayerEvent> Execute(IGameEventData data)
	{
		return new IPlayerEvent[0];
	}
}

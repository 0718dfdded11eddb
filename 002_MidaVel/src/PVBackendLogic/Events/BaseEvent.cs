/*
 * Base of the game's events. An event that changes the player is its own player event: the game
 * side (Execute with IGameEventData) hands the event itself back to be run, and the player side
 * (Execute with IPlayerEventData) makes the change. An event refuses by throwing PVException, which
 * the backend logs, or by returning no player events.
 */
using System;
using System.Collections.Generic;
using PVBackendLogic.Interfaces;

namespace PVBackendLogic.Events
{
	public abstract class BaseEvent : IGameEvent, IPlayerEvent
	{
		/// <summary>
		/// The current time in Unix seconds.
		/// </summary>
		public static long GetTime
		{
			get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		}

		public long Time { get; set; }

		public virtual IEnumerable<IPlayerEvent> Execute(IGameEventData data)
		{
			return new IPlayerEvent[] { this };
		}

		public virtual void Execute(IPlayerEventData data)
		{
		}
	}
}

/*
 * Exception type for backend failures; PVBackend.SendEvent catches only this type and logs it,
 * while other exceptions propagate.
 */
using System;

namespace MidaVel.Plugin.Backend
{
	public class PVException : Exception
	{
		public PVException()
		{
		}

		public PVException(string message)
			: base(message)
		{
		}

		public PVException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}

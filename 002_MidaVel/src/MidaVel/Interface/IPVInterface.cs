/*
 * Contract for fetching objects by id and for logging out with a success callback.
 */
using System;
using MidaVel.Plugin.Backend;

namespace MidaVel.Interface
{
	public interface IPVInterface
	{
		object GetObject(string objectId);
		void Logout(System.Action<bool> Callback);
	}
}

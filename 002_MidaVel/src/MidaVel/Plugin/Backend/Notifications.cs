/*
 * Routes string-keyed events to registered callbacks through a single process-wide instance.
 * Handlers for each event id are kept in one list of object, so both callback kinds share a list
 * and DoDispatch tells them apart by type. While a dispatch runs, any further Dispatch, Register
 * and Unregister calls are queued instead of acting at once. The top-level Dispatch drains the
 * event queue, then on exit applies queued registrations, and only then queued removals. PVBackend
 * listens here for game events and broadcasts player and timer updates, using the ids in
 * PVBackend.NotificationIds.
 */
using System.Collections.Generic;
using PVBackendLogic;
using PVBackendLogic.Interfaces;
using UnityEngine;

namespace MidaVel.Plugin.Backend
{
	public class Notifications
	{
		/// <summary>
		/// Keys are never removed, so an id keeps its list, possibly empty, once any handler has
		/// registered for it.
		/// </summary>
		private Dictionary<string, List<object>> _eventHandlers = new Dictionary<string, List<object>>();
		
		#region New Dispatch solution

		/// <summary>
		/// True only inside the top-level Dispatch. It keeps the handler lists from changing while
		/// DoDispatch enumerates them, which would make the List enumerator throw.
		/// </summary>
		private bool _isDispatching = false;
		/// <summary>
		/// Events raised by handlers during a dispatch; they run in arrival order after the current
		/// event finishes.
		/// </summary>
		private Queue<KeyValuePair<string, object>> _dispatchQueue = new Queue<KeyValuePair<string, object>>();
		private Queue<KeyValuePair<string, object>> _unregisterQueue = new Queue<KeyValuePair<string, object>>();
		private Queue<KeyValuePair<string, object>> _registerQueue = new Queue<KeyValuePair<string, object>>();

		#endregion

		#region Singleton

		private Notifications() { }

		private static Notifications _instance;

		public static Notifications Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Notifications();
				}

				return _instance;
			}
		}

		#endregion

		/// <summary>
		/// A NotificationCallback already in the list is not added again, so registering it twice
		/// still gives one call per dispatch.
		/// </summary>
		public void Register(string eventId, NotificationCallback handler)
		{
			if (this._isDispatching)
			{
				this._registerQueue.Enqueue(new KeyValuePair<string, object>(eventId, handler));
				return;
			}

			if (!_eventHandlers.ContainsKey(eventId))
			{
				_eventHandlers[eventId] = new List<object>();
			}

			if (!_eventHandlers[eventId].Contains(handler))
			{
				_eventHandlers[eventId].Add(handler);
			}
		}

		/// <summary>
		/// This overload has no Contains check, so registering the same named handler twice makes
		/// it run twice per dispatch.
		/// </summary>
		public void Register(string eventId, NamedNotificationCallback handler)
		{
			if (this._isDispatching)
			{
				this._registerQueue.Enqueue(new KeyValuePair<string, object>(eventId, handler));
				return;
			}

			if (!_eventHandlers.ContainsKey(eventId))
			{
				_eventHandlers[eventId] = new List<object>();
			}

			_eventHandlers[eventId].Add(handler);
		}

		/// <summary>
		/// Removal uses delegate equality, so passing the same method group again, as
		/// PVBackend.OnDestroy does, matches the instance added earlier. Unknown ids and handlers
		/// are ignored.
		/// </summary>
		public void Unregister(string eventId, NotificationCallback handler)
		{
			if (this._isDispatching)
			{
				this._unregisterQueue.Enqueue(new KeyValuePair<string, object>(eventId, handler));
				return;
			}

			if (_eventHandlers.ContainsKey(eventId))
			{
				_eventHandlers[eventId].Remove(handler);
			}
		}

		public void Unregister(string eventId, NamedNotificationCallback handler)
		{
			if (this._isDispatching)
			{
				this._unregisterQueue.Enqueue(new KeyValuePair<string, object>(eventId, handler));
				return;
			}

			if (_eventHandlers.ContainsKey(eventId))
			{
				_eventHandlers[eventId].Remove(handler);
			}
		}

		/// <summary>
		/// The lambda captures c, and after += c holds the combined delegate, so the lambda
		/// unregisters exactly what was registered. The callback runs first and the removal second.
		/// Because the removal happens during a dispatch, it is queued and takes effect when that
		/// dispatch ends.
		/// </summary>
		public static void RegisterOneShot(string notificationId, NotificationCallback callback)
		{
			NotificationCallback c = callback;
			c += (o) => Instance.Unregister(notificationId, c);
			Instance.Register(notificationId, c);
		}

		private void ProcessUnregisterQueue()
		{
			if (this._isDispatching)
			{
				return;
			}

			while (this._unregisterQueue.Count > 0)
			{
				var kvp = this._unregisterQueue.Dequeue();
				if(kvp.Value is NotificationCallback) this.Unregister(kvp.Key, kvp.Value as NotificationCallback);
				if(kvp.Value is NamedNotificationCallback) this.Unregister(kvp.Key, kvp.Value as NamedNotificationCallback);
			}
		}
		
		private void ProcessRegisterQueue()
		{
			if (this._isDispatching)
			{
				return;
			}
			while (this._registerQueue.Count > 0)
			{
				var kvp = this._registerQueue.Dequeue();
				if(kvp.Value is NotificationCallback) this.Register(kvp.Key, kvp.Value as NotificationCallback);
				if(kvp.Value is NamedNotificationCallback) this.Register(kvp.Key, kvp.Value as NamedNotificationCallback);
			}
		}

		public void DispatchGameEvent(IGameEvent payload = null)
		{
			Dispatch(PVBackend.NotificationIds.SendGameEvent, payload);
		}

		/// <summary>
		/// Ids with no handler list are dropped, not stored, so an event sent before anyone
		/// registers for it is lost. PVBackend registers for SendGameEvent only once its
		/// initialisation completes.
		/// </summary>
		public void Dispatch(string eventId, object payload = null)
		{
			// PVBackend's timer loop fires TimerTick every second, so it is left out of the log.
			if (eventId != PVBackend.NotificationIds.TimerTick)
			{
				PVLog.Log("Notification dispatched: " + eventId + " (" + (payload ?? "null") + ")", Color.cyan);
			}

			if (this._eventHandlers.ContainsKey(eventId))
			{

				if (this._isDispatching)
				{
					// A handler dispatched a nested event; it runs after the current one instead
					// of recursing.
					this._dispatchQueue.Enqueue(new KeyValuePair<string, object>(eventId, payload));
				}
				else
				{
					this._isDispatching = true;
					try
					{
						DoDispatch(eventId, payload);

						// The loop re-checks Count, so events queued by these queued handlers also
						// run before the dispatch ends.
						while (this._dispatchQueue.Count > 0)
						{
							KeyValuePair<string, object> _dispatchItem = this._dispatchQueue.Dequeue();
							DoDispatch(_dispatchItem.Key, _dispatchItem.Value);
						}
					}
					catch (System.Exception e)
					{
						PVLog.LogError("An exception happened while dispatching events." + "\n" + e.Message);
					}
					finally
					{
						// Registrations are applied before removals, so a handler that is both
						// added and removed during one dispatch ends up removed, in either order.
						this._isDispatching = false;
						this.ProcessRegisterQueue();
						this.ProcessUnregisterQueue();
					}
				}

			}
		}

		private void DoDispatch(string eventId, object payload)
		{
			// Each handler gets its own try, so a throwing handler is logged and the rest still
			// run.
			foreach (var handler in _eventHandlers[eventId])
			{
				try
				{
					//Cast as a normal notification
					if(handler is NotificationCallback) ((NotificationCallback) handler).Invoke(payload); //Dispatch with the payload only
					if(handler is NamedNotificationCallback) ((NamedNotificationCallback) handler).Invoke(eventId, payload); //Dispatch with the payload plus the event name
				}
				catch (System.Exception e)
				{
					PVLog.LogError("Exception when dispatching event " + eventId + "\n" + e.Message + "\n" + payload + "\n" + e.StackTrace);
				}
			}
		}
	}
}

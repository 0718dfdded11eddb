/*
 * Runs the client game backend as a Unity component. It loads the player profile and every
 * resource named by the game version into an in-memory store keyed by resource name, and serves
 * reads and writes on that store to game logic through the data interfaces. Initialize must be
 * called once; its coroutine waits for a "player" entry, then marks the backend ready, subscribes
 * to SendGameEvent and starts a once-per-second timer loop. Game events and timer ticks yield
 * player events that run against the store, after which the player is cached and PlayerDataUpdated
 * is broadcast. Game events, crash reports and Unity errors are appended as JSON to a local log
 * file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PVBackendLogic;
using PVBackendLogic.Interfaces;
using PVBackendLogic.Events;
using MidaVel.Interface;
using UnityEngine;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.Utility;
using MidaVel.Plugin.LitJson;
using System.IO;

namespace MidaVel.Plugin.Backend
{
	public class PVBackend : MonoBehaviour, IPlayerEventData, IGameEventData, IPVInterface
	{
		private const string URL_USER_HAS_DATA = "{0}/app/player/exists?id={1}";
		private const string URL_GET_USER_DATA = "{0}/app/player";
		public const string SIGNING_DEFAULT = "signing.default";

		/// <summary>
		/// Maps resource name to loaded data. The "player" entry holds the profile that player
		/// events change. Most accessors throw KeyNotFoundException for a key that was never
		/// loaded.
		/// </summary>
		private Dictionary<string, DataStore> _DOM = new Dictionary<string, DataStore>();

		private IGameTimer[] gameTimers; //Timers currently in use for the game

		private LogicClassDirectory classDirectory;

		private GameVersionData gameVersion;

		[SerializeField] private SigningKey signature;

		private bool DoSyncOnLateUpdate;
		private bool ForceFullPlayerRetrieval;
		private bool DoEventsDrop;

		public delegate void BackendInitialisationCallback(bool success);

		public static class NotificationIds
		{
			public const string BackendInitialized = "BackendInitialized";
			public const string SendGameEvent = "SendGameEvent";
			public const string PlayerDataUpdated = "PlayerDataUpdated";
			public const string ReceiveGameEvent = "ReceiveGameEvent";
			public const string TimerTick = "TimerTick";
			public const string ForceSync = "ForceSync";
			public const string SyncDone = "SyncDone";
			public const string SyncStarted = "Sync Started";
			public const string LoginStatusChanged = "LoginStatusChanged";
			public const string LockCoinCount = "Lock Coin Count";
			public const string ForceCoinCount = "Force Coin Count";
			public const string LockVPCount = "Lock VP Count";
		}
		

		/// <summary>
		/// Null data is logged and ignored, leaving any earlier entry in place. This is also why
		/// AsyncInitialize keeps waiting when no player could be loaded.
		/// </summary>
		void SetDomObject(string key, object data)
		{
			if (data == null)
			{
				PVLog.LogError("Could not get data for resource " + key);
				return;
			}

			_DOM[key] = new DataStore(data);

			if (key == "player")
			{
				Notifications.Instance.Dispatch(NotificationIds.PlayerDataUpdated,
					data);
			}
		}

		/// <summary>
		/// Returns the unwrapped object, while GetObject returns the DataStore wrapper itself.
		/// </summary>
		public object GetObjectData(string key)
		{
			return _DOM[key].Data;
		}

		public bool IsReady { get; private set; }
		public long Time { get; private set; }
		public static bool HasUserTokenExpired { get; private set; }

		#region Backend Initialisation

		/// <summary>
		/// The LitJson extensions are set up before the coroutine maps any JSON. DontDestroyOnLoad
		/// is applied to the root object so the backend survives scene loads. The crash hooks are
		/// added only in player builds.
		/// </summary>
		public void Initialize(GameVersionData gameVersion, IEnumerable<IGameTimer> gameTimers, BackendInitialisationCallback callback = null)
		{
            LitJsonUnityExtensions.Initialize();
            LitJsonEventExtensions.Initialize();

			if (this.signature == null)
			{
				// A signing key assigned in the inspector takes precedence; otherwise the one
				// stored under SIGNING_DEFAULT in Resources is used.
				this.signature = Resources.Load<SigningKey>(SIGNING_DEFAULT);
			}

			this.gameVersion = gameVersion;
			// ToArray takes a snapshot, so later changes to the caller's collection do not change
			// which timers run.
			this.gameTimers = gameTimers.ToArray();
			
			DontDestroyOnLoad(this.transform.root);
			classDirectory = new LogicClassDirectory(gameVersion.LogicAssemblies);

			if (!Application.isEditor)
			{
				AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
				Application.logMessageReceivedThreaded += Application_logMessageReceivedThreaded;
			}

			StartCoroutine(AsyncInitialize(callback));
		}

		void OnDestroy()
		{
			Notifications.Instance.Unregister(NotificationIds.SendGameEvent, OnGameEvent);
		}
		
		IEnumerator AsyncInitialize(BackendInitialisationCallback callback = null)
		{
			// The player is loaded first, so the wait below normally ends at once. If neither the
			// cache nor the bundled copy exists, SetDomObject stores nothing, and the loop polls
			// every 0.1 s until something such as ResetPlayer or OnNoIdentityAvailable sets
			// "player".
			LoadPlayer();

			PVLog.Log(string.Format("There are {0} resources to load!", 
				gameVersion.Resources.Count()), Color.yellow);
			// Load resources  
			foreach (var res in this.gameVersion.Resources)
			{
				object resource = null;
				
				PVLog.Log("Loading local resource because we shouldn't try to load it from the internet......!", Color.yellow);
				// Each resource comes from the cache, falling back to the bundled copy. A resource
				// found in neither is logged by SetDomObject and left out of the store.
				resource = ResourceHelper.LoadLocalResource(res, this.signature);
				
				SetDomObject(res.Name, resource);
			}

			while (!this._DOM.ContainsKey("player"))
			{
				yield return new WaitForSecondsRealtime(0.1f);
			}

			InitializeDone(callback);
		}

		void InitializeDone(BackendInitialisationCallback callback = null)
		{
			IsReady = true;

			if (!Application.isEditor)
			{
				ProcessCrashData();
			}
			// Because the subscription happens only here, SendGameEvent dispatches sent before
			// initialisation find no handler and are discarded by Notifications.
			Notifications.Instance.Register(NotificationIds.SendGameEvent, OnGameEvent);

			StartCoroutine(ExecuteGameTimersCo());

			Notifications.Instance.Dispatch(NotificationIds.BackendInitialized);

			if (callback != null)
				callback(true);
		}

		void OnGameEvent(object payload)
		{
			// The cast throws for a payload that is not an IGameEvent. That exception, like any
			// non-PVException from SendEvent, is caught and logged by the dispatcher's per-handler
			// catch.
			SendEvent((IGameEvent) payload);
		}

		void OnForceSync(object payload)
		{
			DoSyncOnLateUpdate = true;
			// A payload that is not a bool leaves the previous full-retrieval flag unchanged.
			if (payload is bool) ForceFullPlayerRetrieval = (bool) payload;
		}
		
		/// <summary>
		/// Reads the cache first. A miss falls back to the bundled JSON, which
		/// LoadResourceFromResources also writes to the cache for next time.
		/// </summary>
		void LoadPlayer()
		{
			object data = ResourceHelper.LoadResourceFromCache(this.gameVersion.PlayerResource, this.signature);
			if (data == null)
			{
				//Fetch local resource
				data = ResourceHelper.LoadResourceFromResources(this.gameVersion.PlayerResource, this.signature);
			}

			SetDomObject("player", data);
		}
		
		/// <summary>
		/// Reads only the cache, with no bundled fallback; if nothing is cached, the current player
		/// entry is kept.
		/// </summary>
		void OnIdentityLoaded(object token)
		{
			object data = ResourceHelper.LoadResourceFromCache(this.gameVersion.PlayerResource, this.signature);
			if (data == null)
			{
				PVLog.Log("We have loaded an identity, but have no player. Try loading the identity as resource from the server.");
				return;
			}

			SetDomObject("player", data);
		}

		private void OnNoIdentityAvailable(object payload)
		{
			object data = ResourceHelper.LoadResourceFromCache(this.gameVersion.PlayerResource, this.signature);

			if (data == null)
			{
				//Fetch local resource
				data = ResourceHelper.LoadResourceFromResources(this.gameVersion.PlayerResource, this.signature);
			}

			SetDomObject("player", data);
		}

		/// <summary>
		/// Executes all Timers
		/// </summary>
		/// <param name="time">Event Timestamp</param>
		void ExecuteTimers(long time)
		{
			this.Time = time;
			// Each timer has its own try, so a failing timer is logged and the others still tick.
			for (int index = 0; index < gameTimers.Length; index++)
			{
				var timer = gameTimers[index];
				try
				{
					var evs = timer.Tick(this, time).ToArray();
					ExecuteLocalPlayerEvents(evs);
				}
				catch (Exception e)
				{
					PVLog.LogError("Exception while executing timer " + timer.GetType() + ". " + e.Message);
				}
			}

			// Sent after all timers have run, with the tick time as payload.
			Notifications.Instance.Dispatch(NotificationIds.TimerTick, time);
		}

		void SendEvent(IGameEvent evt)
		{
			try
			{
				PVLog.Log("Game event sent: " + evt.GetType().Name, Color.green);
				// Time is set before logging, so the log wrapper and every player event produced
				// below carry this event's timestamp.
				this.Time = BaseEvent.GetTime;
				PushEventToLog(evt);

				var evs = evt.Execute(this).ToArray();
				ExecuteLocalPlayerEvents(evs);

			}
			catch (PVException e)
			{
				// Only PVException is handled here; other exceptions reach the dispatcher, which
				// logs them per handler.
				PVLog.LogError("SendEvent(): " + e.Message + "\n" + e.StackTrace);
			}
		}

		/// <summary>
		/// Handles local events sent by either the player, a timer, or a local event.
		/// </summary>
		void ExecuteLocalPlayerEvents(IEnumerable<IPlayerEvent> playerEvents)
		{
			// Callers pass arrays, so enumerating the events several times is harmless. With no
			// events, nothing is saved or broadcast.
			if (!playerEvents.Any()) return;

			//Execute collected events
			if (playerEvents.Any())
			{
				DoSyncOnLateUpdate = true;
			}
			foreach (IPlayerEvent e in playerEvents)
			{
				// Time is set in SendEvent and ExecuteTimers, so events from a timer tick carry the
				// tick time.
				e.Time = Time;
				e.Execute(this);
			}

			//We push a player data update after each execution
			ResourceHelper.SaveResourceToCache(gameVersion.PlayerResource, this.signature, _DOM["player"].Data);
			// The save comes before the broadcast, so the cached copy already matches what
			// listeners receive.
			Notifications.Instance.Dispatch(NotificationIds.PlayerDataUpdated,
				_DOM["player"].Data);

		}

		IEnumerator ExecuteGameTimersCo()
		{
			// WaitForSecondsRealtime ignores Time.timeScale, so timers keep ticking when the game
			// is paused. The first tick comes one second after initialisation, and the loop ends
			// only when Unity stops the coroutine along with this component.
			while (true)
			{
				yield return new WaitForSecondsRealtime(1f); //Loop frequency - every second
				ExecuteTimers(BaseEvent.GetTime);
			}
		}

		#endregion

		#region Resource Management

		public object GetObject(string objectId)
		{
			// Returns the DataStore wrapper, not its data; a missing id throws.
			return _DOM[objectId];
		}

		#endregion

		public void Logout(Action<bool> Callback)
		{
			if (Callback != null)
				Callback(false);
		}

		/// <summary>
		/// Clears the stored login and consent flags and the cached player, then reloads the
		/// bundled player. That reload re-creates the cache entry and broadcasts PlayerDataUpdated.
		/// </summary>
		private void ResetPlayer()
		{
			PVLog.Log("RESET THE PLAYER!");
			PVStorage.DeleteKey("PVPlugin.IsLoggedInWithFB");
			PVStorage.DeleteKey("PVPlugin.consentGiven");
			ResourceHelper.DeleteResourceFromCache(this.gameVersion.PlayerResource);

			object data = ResourceHelper.LoadResourceFromResources(this.gameVersion.PlayerResource, this.signature);
			SetDomObject("player", data);
		}


		#region BackendPluginSystem

		/// <summary>
		/// Log file paths keyed by slot number; pvEventsActiveLogFile picks the slot PushEventToLog
		/// writes to. Awake fills it before any write can happen.
		/// </summary>
		private Dictionary<int, String> mapEventsLogFile = new Dictionary<int, String>();
		public void Awake()
		{
			mapEventsLogFile[1] = Application.persistentDataPath + "/PVPlugin.events.log.1";
			mapEventsLogFile[2] = Application.persistentDataPath + "/PVPlugin.events.log.2";

		}


		/// <summary>
		/// Ignored until initialisation is done. On resume outside the editor, a sync is flagged.
		/// </summary>
		public void OnApplicationPause(bool pause)
		{
			if (!IsReady)
				return;

			if (pause == false)
			{
				// starting playing again
				if (Application.isEditor)
				{
					PVLog.Log("Sync skipped in OnApplicationPause as we are in editor to avoid issues while debugging.",
						Color.cyan);
					return;
				}
				DoSyncOnLateUpdate = true;
			}
		}

		#region Crash handling

		/// <summary>
		/// Each pending Unity crash report becomes a Critical log entry. RemoveAll afterwards keeps
		/// the same reports from being logged again on the next start.
		/// </summary>
		void ProcessCrashData()
		{
			if (CrashReport.reports == null || CrashReport.reports.Length == 0)
				return;

			foreach (var report in CrashReport.reports)
			{
				PushCrashEvent(LogEvent.LogSeverity.Critical, "CrashReport", report.text);
			}

			CrashReport.RemoveAll();
		}

		/// <summary>
		/// Crash data goes to the same log file as game events, wrapped as a LogEvent with the game
		/// version as origin.
		/// </summary>
		void PushCrashEvent(LogEvent.LogSeverity severity, string exception, string message, string stackTrace = "", string source = "")
		{
			var evt = new LogEvent()
			{
				ExceptionType = exception,
				Message = message,
				StackTrace = stackTrace,
				Origin = gameVersion.ToString(),
				Severity = severity.ToString(),
			};
			PushEventToLog(evt);
		}

		/// <summary>
		/// Only errors and exceptions are kept, exceptions as Critical and errors as Error.
		/// PushEventToLog reports its own failures with Debug.Log, a Log-type message this filter
		/// skips, so a failing write does not loop back here.
		/// </summary>
		void Application_logMessageReceivedThreaded(string condition, string stackTrace, LogType type)
		{
			if (type == LogType.Exception || type == LogType.Error)
			{
				PushCrashEvent(type == LogType.Exception ? LogEvent.LogSeverity.Critical : LogEvent.LogSeverity.Error, "UnityLog", condition, stackTrace);
			}
		}

		void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Exception exception = (Exception) e.ExceptionObject;
			PushCrashEvent(LogEvent.LogSeverity.Critical, "UnhandledException", exception.GetType() + ": " + exception.Message, exception.StackTrace, exception.Source);
		}

		#endregion

		/// <summary>
		/// These accessors delegate to the DataStore and throw if the player or resource was never
		/// loaded. The generic forms hand defaultValue to DataStore.GetData.
		/// </summary>
		public object GetPlayerData(string dataKey)
		{
			return _DOM["player"].GetData(dataKey);
		}

		public T GetPlayerData<T>(string dataKey, T defaultValue)
		{
			return _DOM["player"].GetData(dataKey, defaultValue);
		}

		public object GetResourceData(string resourceKey, string dataKey)
		{
			return _DOM[resourceKey].GetData(dataKey);
		}

		public T GetResourceData<T>(string resourceKey, string dataKey, T defaultValue)
		{
			return _DOM[resourceKey].GetData(dataKey, defaultValue);
		}

		public void SetPlayerData(string dataKey, object value)
		{
			_DOM["player"].SetData(dataKey, value);
		}

		/// <summary>
		/// Server only!
		/// </summary>
		public void EmitReturnEvent(IGameEvent evt, string version, EventReceiver address)
		{
			//This is client-side and does not support response events!
		}

		/// <summary>
		/// Always false on this client; EmitReturnEvent above does nothing here.
		/// </summary>
		public bool IsServer => false;

		#endregion

		#region pvEvents
		/// <summary>
		/// Persisted slot number, 1 by default. It must be 1 or 2, the only slots Awake maps; any
		/// other value makes every write attempt throw KeyNotFoundException.
		/// </summary>
		private int pvEventsActiveLogFile{
			get { return PVStorage.GetInt ("PVPlugin.events.pvEventsActiveLogFile", 1); }
			set { PVStorage.SetInt ("PVPlugin.events.pvEventsActiveLogFile", value); }
		}

		bool pvEventsSendInProgress;


		/// <summary>
		/// The file is an unterminated JSON array: the first write opens it with "[" and every
		/// entry ends with a comma. After two events it reads [{...},{...}, so a reader must close
		/// the array. Up to three attempts are made; success sets retries to 0, and after three
		/// failures the event is dropped with only a debug log.
		/// </summary>
		void PushEventToLog(IGameEvent evt){
			int retries = 3;
			while (retries>0) {
				try {
					bool fileExists = File.Exists(mapEventsLogFile[pvEventsActiveLogFile]);
					string prefix = fileExists?"":"[";
					using (StreamWriter sw = new StreamWriter(mapEventsLogFile[pvEventsActiveLogFile], fileExists))
					{
						// Wraps the event with the game's event version and the current Time.
						GameEventWrapper evtwrap = new GameEventWrapper(evt, gameVersion.EventVersion, this.Time);
						sw.Write(prefix+JsonMapper.ToJson(evtwrap)+",");
					}
					retries=0;
				} catch(Exception e) {
					--retries;
					UnityEngine.Debug.Log("Exception while writing log: "+e.Message);
				}
			}
		}
		#endregion
	}
}

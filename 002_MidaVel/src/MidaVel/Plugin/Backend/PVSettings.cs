/*
 * Holds app-wide settings in a static Instance, created by one of two CreateInstance overloads.
 * One overload keeps a GameInformation model; the older one stores ids, a backend URL and legal
 * package ids directly. Instance properties return the model's value when a model is present and
 * otherwise the stored fields. Some persisted values, such as the cache interval and the
 * IsLoggedInWithFB flag, live in PVStorage rather than in the instance. getTime supplies the
 * Unix-second timestamps used for cache entries.
 */
using System;
using UnityEngine;

namespace MidaVel.Plugin.Backend
{
	public class PVSettings
	{
		/// <summary>
		/// Set once the model overload has been used; from then on GameInformation throws rather
		/// than return a null model.
		/// </summary>
		public static bool instantiatedWithGameInformationModel = false;
		private static readonly DateTime EpochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);


		/// <summary>
		/// _gameInformation and _legalPackageIDs are static while the other fields belong to the
		/// instance, so these two outlive a replaced Instance.
		/// </summary>
		static GameInformation _gameInformation;

		int _applicationID;
		string _gameBackendBaseURL;
		int _partnerID;

		static int[] _legalPackageIDs;

		public static readonly int NetworkTimeout = 3;

		/// <summary>
		/// Null until CreateInstance runs.
		/// </summary>
		public static PVSettings Instance { get; private set; }

		public static void CreateInstance(GameInformation gameInformation)
		{
			instantiatedWithGameInformationModel = true;
			Instance = new PVSettings(gameInformation);
		}

		[Obsolete("Please use other override instead.")]
		public static void CreateInstance(int applicationID, int partnerId, string gameBackendBaseURL,
			int[] legalPackages)
		{
			Instance = new PVSettings(applicationID, partnerId, gameBackendBaseURL, legalPackages);
		}

		PVSettings(GameInformation gameInformation)
		{
			_gameInformation = gameInformation;
		}

		[Obsolete("Please use other override instead.")]
		PVSettings(int applicationID, int partnerId, string gameBackendBaseURL, int[] legalPackageIDs)
		{
			_applicationID = applicationID;
			_gameBackendBaseURL = gameBackendBaseURL;
			_partnerID = partnerId;
			_legalPackageIDs = legalPackageIDs;
		}

		public static class NotificationIds
		{
			public const string OnAuthChanged = "OnAuthChanged";
		}

		#region Cache
		public static int CacheUpdateInterval {
			get { return PVStorage.GetInt("PVPlugin.settings.pvCacheUpdateInterval", 3600); }//Default 3600 = hourly
			// Stored in PVStorage, so a value set here persists across sessions.
			set { PVStorage.SetInt("PVPlugin.settings.pvCacheUpdateInterval", value); }
		}
		#endregion


		public int ApplicationID
		{
			get
			{
				if (GameInformation != null)
					return GameInformation.id;

				return _applicationID;
			}
		}

		public string GameBackendBaseURL
		{
			get
			{
				if (GameInformation != null)
					return GameInformation.app_server;

				return _gameBackendBaseURL;
            }
		}

		public int PartnerID
		{
			get
			{
				// The model's partner_id wins when set; otherwise _partnerID is returned. The
				// model constructor never assigns _partnerID, so on that path it is 0.
				if (GameInformation != null)
				{
					if (GameInformation.partner_id != null)
						return GameInformation.partner_id.Value;

					return _partnerID;
				}

				if (GameInformation == null)
				{
					return _partnerID;
				}

				return GameInformation.partner_id.Value;
				}
		}

		public static string PluginID
		{
			get { return 2.ToString(); }
		}

		/// <summary>
		/// CANNOT BE USED if PVSettings is initialized with 
		/// CreateInstance(int applicationID, int partnerId, string gameBackendBaseURL, int[] legalPackages)
		/// </summary>
		public static GameInformation GameInformation
		{
			get
			{
				// Before any CreateInstance, or after the older overload alone, this returns null,
				// and the instance properties then use their stored fields.
				if (instantiatedWithGameInformationModel)
				{
					if (_gameInformation == null)
						throw new NullReferenceException("Null Reference: Please provide PV Settings with a Game Information model on startup");

				}
				return _gameInformation; }
		}

		public static int[] LegalPackageIDs
		{
			get
			{
				// pv_legal_package_id must be set whenever a model is present, since .Value on an
				// empty nullable throws InvalidOperationException. legal_package_id, when set,
				// follows it as the second entry.
				if (GameInformation != null)
				{
					if (GameInformation.legal_package_id != null)
						return new[] { GameInformation.pv_legal_package_id.Value, GameInformation.legal_package_id.Value };

					return new[] { GameInformation.pv_legal_package_id.Value };
				}

				return _legalPackageIDs;
			}
		}
		public static bool IsLoggedInWithFB
		{
			get { return PVStorage.GetBool("PVPlugin.IsLoggedInWithFB", false); }
			set { PVStorage.SetBool("PVPlugin.IsLoggedInWithFB", value); }
		}

		public static int getTime()
		{
			// Seconds since the Unix epoch in UTC, truncated: 90.7 s past the epoch gives 90.
			// ResourceHelper stores this as each cache entry's timestamp.
			return (int)(DateTime.UtcNow - EpochStart).TotalSeconds;
		}
	}
}

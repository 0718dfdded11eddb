/*
 * Describes one loadable resource and derives from its name and version several strings: the
 * storage keys for its cached JSON and cache timestamp, its path under Unity Resources, and its
 * server URL. ResourceHelper uses these names to read and write the cache and to load bundled
 * JSON.
 */
using PVBackendLogic;
using System;

namespace MidaVel.Plugin.Backend
{
	public class PVResourceData
	{
		public readonly string Name;
		public readonly string ServerBaseUrl;
		public readonly string Version;
		public readonly Type ResourceType;
		public readonly bool OnlyLoadIfGoodToken;

		/// <summary>
		/// Copies the name, type and version from the ResourceVersion.
		/// </summary>
		public PVResourceData(ResourceVersion v, string serverBaseUrl, bool onlyLoadIfGoodToken = false) : this(v.Name, serverBaseUrl, v.ResourceType, onlyLoadIfGoodToken, v.Version)
		{

		}

		public PVResourceData(string name, string serverBaseUrl, Type resourceType, bool onlyLoadIfGoodToken, 
			string version = "")
		{
			Name = name;
			ServerBaseUrl = serverBaseUrl;
			Version = version;
			OnlyLoadIfGoodToken = onlyLoadIfGoodToken;
			ResourceType = resourceType;
		}

		/// <summary>
		/// Example: Name "player" with Version "3" gives "PVPlugin.cache.player-3", while an empty
		/// or null version gives "PVPlugin.cache.player". Versioned and unversioned copies
		/// therefore never share a key.
		/// </summary>
		public string GetLocalFileName()
		{
			if (String.IsNullOrEmpty(Version))
			{
				return "PVPlugin.cache." + Name;
			}
			else
			{
				return "PVPlugin.cache." + Name + "-" + Version;
			}

		}

		public string GetLocalTimestampFileName()
		{
			if (String.IsNullOrEmpty(Version))
			{
				return "PVPlugin.timestamp." + Name;
			}
			else
			{
				return "PVPlugin.timestamp." + Name + "-" + Version;
			}

		}

		/// <summary>
		/// Has no file extension, as Resources.Load expects. Name "player" with Version "3" gives
		/// "JSON/3/player"; an empty version gives "JSON//player".
		/// </summary>
		public string GetResourcePath()
		{
			return "JSON/" + this.Version + "/" + this.Name;
		}

		public string GetServerUrl()
		{
            // The format puts Version ({2}) before Name ({1}): base B, Version "3" and Name
            // "player" give "B/3/player.json".
            return string.Format("{0}/{2}/{1}.json", this.ServerBaseUrl, this.Name, this.Version);
        }
	}
}

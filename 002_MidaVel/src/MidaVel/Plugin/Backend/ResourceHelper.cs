/*
 * Turns resource descriptions into typed objects, reading JSON either from the PVStorage cache or
 * from text assets bundled under Unity Resources. Mapped objects are written back to the cache
 * with a timestamp. LoadLocalResource tries the cache first and then the bundled asset, which also
 * refreshes the cache, so after the first load a resource comes from the cache. All parsing goes
 * through MapJsonToType, and every loader reports failure by returning null.
 */
using MidaVel.Plugin.LitJson;
using System;
using UnityEngine;

namespace MidaVel.Plugin.Backend
{
	public static class ResourceHelper
	{
		public enum LoadType {
			Normal, DisregardCacheAge
		}
		public delegate void ResourceLoadCallback(object data, bool loadedFromCache);

		static string ReadResourceFromPVStorage(PVResourceData resource)
		{
			try
			{
				// An empty stored string and any read error both count as a cache miss.
				string data = PVStorage.GetString(resource.GetLocalFileName(), null);
				if (string.IsNullOrEmpty(data))
					return null;

				return data;
			}
			catch
			{
				return null;
			}
		}

		public static void SaveResourceToCache(PVResourceData data, SigningKey key, object obj)
		{
			string json = JsonMapper.ToJson(obj);

			PVStorage.SetString(data.GetLocalFileName(), json);
			// The timestamp key gets the save time from PVSettings.getTime, in Unix seconds.
			PVStorage.SetInt(data.GetLocalTimestampFileName(), PVSettings.getTime());
		}

		internal static void DeleteResourceFromCache(PVResourceData data)
		{
			PVStorage.DeleteKey(data.GetLocalFileName());
			PVStorage.DeleteKey(data.GetLocalTimestampFileName());
		}

		static int ResourceTimestamp(PVResourceData data)
		{
			// Returns 0 when no timestamp was ever stored.
			return PVStorage.GetInt(data.GetLocalTimestampFileName(), 0);
		}

		public static object LoadResourceFromResources(PVResourceData data, SigningKey key)
		{
			// The path comes from GetResourcePath, for example JSON/3/player.
			TextAsset text = Resources.Load<TextAsset>(data.GetResourcePath());
						
			if (text == null)
			{
				PVLog.LogError("LOAD FROM RESOURCES ERROR: " + data.Name);
				return null;
			}

			object loadedObject = MapJsonToType(data.Name, text.text, data.ResourceType);

			//save resource to cache so we use it from cache next time
			ResourceHelper.SaveResourceToCache(data, key, loadedObject);
			
			PVLog.Log("LOADED FROM RESOURCES: " + data.Name);
			// The text is mapped again here, so the caller does not hold the same instance that
			// was serialised to the cache.
			return MapJsonToType(data.Name, text.text, data.ResourceType);
		}

		public static object LoadResourceFromCache(PVResourceData data, SigningKey key)
		{
			string json = ReadResourceFromPVStorage(data);

			if (json == null)
			{
				PVLog.Log("CACHE NOT FOUND FOR : " + data.Name);
				return null;
			}

			PVLog.Log("LOADED FROM CACHE: " + data.Name);
			return MapJsonToType(data.Name, json, data.ResourceType);
		}

		public static object LoadLocalResource(PVResourceData data, SigningKey key)
		{
			// A cached copy that fails to parse also gives null, so a bad cache entry falls back
			// to the bundled asset, which then overwrites it.
			object loadedInstance = LoadResourceFromCache(data, key);

			if (loadedInstance != null) return loadedInstance;

			return LoadResourceFromResources(data, key);
		}

		static object MapJsonToType(string name, string json, Type type)
		{
			try
			{

				if(json.Contains("\ufeff")) 
				{
					PVLog.LogError(name+" started with this odd character (\ufeff). Numeric val: "+Char.GetNumericValue(json[0])+", unicode category: "+Char.GetUnicodeCategory(json[0]));
					// Every U+FEFF character is removed, scanning from the end so each Remove
					// shifts only characters already checked.
					for(int i=json.Length-1;i>=0;--i) {
						if(json[i] == 0xfeff) json = json.Remove(i,1);
					}
				}
				return JsonMapper.ToObject(type, json.Trim());
			}
			catch (Exception e)
			{
				// On failure the whole JSON is logged and null is returned, which callers treat as
				// a missing resource.
				PVLog.LogError("Resource " + name + " contained invalid data.\n" + json + "\n\nException:\n" + e.Message);
			}

			return null;
		}
	}
}

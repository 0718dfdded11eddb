// Stand-in for the game's bundled LitJson (MidaVel.Plugin.LitJson): forwards to NuGet LitJson 0.19.
using System;

namespace MidaVel.Plugin.LitJson
{
	public static class JsonMapper
	{
		public static string ToJson(object obj)
		{
			return global::LitJson.JsonMapper.ToJson(obj);
		}

		public static T ToObject<T>(string json)
		{
			return global::LitJson.JsonMapper.ToObject<T>(json);
		}

		public static object ToObject(Type type, string json)
		{
			return global::LitJson.JsonMapper.ToObject(json, type);
		}

		public static JsonData ToObject(string json)
		{
			return (JsonData)global::LitJson.JsonMapper.ToWrapper(() => new JsonData(), json);
		}
	}
}

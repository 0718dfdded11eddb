/*
 * Static logger that wraps messages in rich-text color tags and filters them by LogLevel, ordered
 * Suppress, Error, Log.
 */
using MidaVel;
using UnityEngine;
public class PVLog {
	public enum PVLogLevel {
		Suppress,
		Error,
		Log
	}
	public static PVLogLevel LogLevel = PVLogLevel.Log;

	public static void Log(string message) {
		Log(message, new Color(0.7f, 1f, 0.7f));
	}

	public static void Log(string message, Color color) {
		if (LogLevel >= PVLogLevel.Log) {
			// Each channel becomes two hex digits; for example, 0.7 gives (byte)178.5, which is
			// 178, written as B2.
			Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte)(color.r * 255f), (byte)(color.g * 255f), (byte)(color.b * 255f), message));
		}
	}

	public static void LogError(string message) {
		LogError(message, Color.red);
	}

	public static void LogError(string message, Color color) {
		if (LogLevel >= PVLogLevel.Error) {
			Debug.LogError(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color> ", (byte)(color.r * 255f), (byte)(color.g * 255f), (byte)(color.b * 255f), message));
		}
	}
}

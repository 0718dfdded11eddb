// Stands in for UnityEngine's Time, Debug, Application, Screen, SystemInfo, CrashReport, TextAsset and Resources.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using StandIn;

namespace UnityEngine
{
    // Game time: each frame the host runs advances it by a fixed step; real time moves with it.
    public static class Time
    {
        internal static double now;

        public static float deltaTime { get { return Host.Step; } }
        public static float time { get { return (float)now; } }
        public static float realtimeSinceStartup { get { return (float)now; } }
        public static int frameCount { get { return Host.FrameCount; } }
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Host.Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Host.Write(LogType.Error, message);
        }

        public static void LogError(object message, Object context)
        {
            // The context is ignored and the line is logged as with LogError(message), whereas
            // Unity uses the context to point at that object in the editor.
            Host.Write(LogType.Error, message);
        }

        // Pauses the editor; nothing to do in a player.
        public static void Break()
        {
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void LowMemoryCallback();

        public static event LogCallback logMessageReceivedThreaded;
        // Never raised: the host has no memory pressure.
        public static event LowMemoryCallback lowMemory { add { } remove { } }

        public static string persistentDataPath { get { return Host.PersistentDataPath; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get { return "1.0"; } }

        // Records the URL (Host.OpenedUrls) and logs it; there is no browser.
        public static void OpenURL(string url)
        {
            Host.OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }

        public static void Quit()
        {
            // Only sets the flag: unlike Unity's player, which shuts down and sends
            // OnApplicationQuit, the game keeps running, and OnApplicationQuit comes only from
            // Host.Quit.
            Host.QuitRequested = true;
        }

        internal static void Logged(string condition, string stackTrace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        internal static void ClearEvents()
        {
            logMessageReceivedThreaded = null;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    // The screen the host pretends to have.
    public static class Screen
    {
        internal static int w = 1080, h = 1920;

        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static Rect safeArea { get { return new Rect(0f, 0f, w, h); } }
        public static Resolution currentResolution { get { return new Resolution { width = w, height = h }; } }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn"; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
    }

    // No crash is ever recorded here.
    public sealed class CrashReport
    {
        public static CrashReport[] reports { get { return new CrashReport[0]; } }
        public string text { get { return ""; } }

        public static void RemoveAll()
        {
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    // Assets from the host's data folder and registered prefab builders (see Host.LoadAsset).
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Where Unity returns null for a path with no asset, Host.LoadAsset can return a new
            // empty asset of a type that is not a ScriptableObject.
            return Host.LoadAsset(path, typeof(T)) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Host.AssetPaths(path).Select(p => Load<T>(p)).Where(a => a != null).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true, progress = 1f };
        }
    }
}

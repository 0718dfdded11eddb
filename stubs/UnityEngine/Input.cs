// Stands in for UnityEngine's Input, Touch, TouchPhase and KeyCode: touches and keys the host injects, a frame at a time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        A = 97,
        C = 99,
        LeftShift = 304
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // Each queued entry is one frame's touches or keys (Host.InjectTouches, Host.PressKey).
        internal static readonly Queue<Touch[]> queuedTouches = new Queue<Touch[]>();
        internal static readonly Queue<KeyCode> queuedKeys = new Queue<KeyCode>();
        static Touch[] frameTouches = new Touch[0];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Touch[] touches { get { return frameTouches.ToArray(); } }
        public static int touchCount { get { return frameTouches.Length; } }
        public static bool anyKey { get { return keys.Count > 0; } }

        // A key the host presses is down, and held, for one frame.
        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return GetKey(key);
        }

        internal static void NextFrame()
        {
            frameTouches = queuedTouches.Count > 0 ? queuedTouches.Dequeue() : new Touch[0];
            keys.Clear();
            if (queuedKeys.Count > 0)
                keys.Add(queuedKeys.Dequeue());
        }

        internal static void Clear()
        {
            queuedTouches.Clear();
            queuedKeys.Clear();
            NextFrame();
        }
    }
}

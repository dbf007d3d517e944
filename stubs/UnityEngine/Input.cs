// Stand-in for UnityEngine (Unity cannot be had here): Input, fed by the host (SetKey, SetMouseButton,
// mousePosition, SetTouches) and read by the game one frame at a time, with KeyCode, Touch and TouchPhase.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Return = 13, Escape = 27, Alpha1 = 49, Alpha2, Alpha3, Alpha4,
        RightShift = 303, LeftShift, RightControl, LeftControl, Mouse0 = 323
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    // Host changes are queued and applied at the start of the next Engine.Step. A key pressed and released
    // between two steps is down (and held) for one frame and up the next. Mouse buttons are KeyCode.Mouse0+n.
    public static class Input
    {
        static readonly List<(KeyCode key, bool down)> events = new List<(KeyCode, bool)>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Queue<Touch[]> touchFrames = new Queue<Touch[]>();
        static Touch[] current = new Touch[0];

        /// <summary>
        /// Settable here so the host can place the mouse; in Unity, Input.mousePosition is
        /// read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static bool simulateMouseWithTouches = true;

        public static void SetKey(KeyCode key, bool isDown) => events.Add((key, isDown));
        public static void SetMouseButton(int button, bool isDown) => SetKey(KeyCode.Mouse0 + button, isDown);
        // One call = the touches of one frame; with none queued, Began/Moved touches turn Stationary and Ended ones go.
        public static void SetTouches(params Touch[] touches) => touchFrames.Enqueue(touches ?? new Touch[0]);

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);

        public static Touch[] touches => (Touch[])current.Clone();

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            List<(KeyCode, bool)> later = new List<(KeyCode, bool)>();
            HashSet<KeyCode> deferred = new HashSet<KeyCode>();
            foreach ((KeyCode key, bool isDown) e in events)
            {
                if (deferred.Contains(e.key)) later.Add(e);
                else if (e.isDown) { if (held.Add(e.key)) down.Add(e.key); }
                else if (down.Contains(e.key)) { later.Add(e); deferred.Add(e.key); }
                else if (held.Remove(e.key)) up.Add(e.key);
            }
            events.Clear();
            events.AddRange(later);

            if (touchFrames.Count > 0) current = touchFrames.Dequeue();
            else
            {
                List<Touch> next = new List<Touch>();
                foreach (Touch t in current)
                {
                    if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                    Touch s = t;
                    s.phase = TouchPhase.Stationary;
                    s.deltaPosition = Vector2.zero;
                    next.Add(s);
                }
                current = next.ToArray();
            }
            if (simulateMouseWithTouches && current.Length > 0)
            {
                Touch t = current[0];
                mousePosition = t.position;
                if (t.phase == TouchPhase.Began) { if (held.Add(KeyCode.Mouse0)) down.Add(KeyCode.Mouse0); }
                else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { if (held.Remove(KeyCode.Mouse0)) up.Add(KeyCode.Mouse0); }
            }
        }

        internal static void Reset()
        {
            events.Clear(); held.Clear(); down.Clear(); up.Clear(); touchFrames.Clear();
            current = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}

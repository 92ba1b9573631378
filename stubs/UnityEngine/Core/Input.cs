// Stand-in for the Unity engine (UnityEngine): Input, the mouse, touches and keys the host queued,
// applied at the start of each frame (positions measured from the bottom of the screen, as in Unity).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly List<Touch> touchList = new List<Touch>();

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Always 0 in this stub. Unity returns the current value of an axis set up in its input
        /// settings and throws for an axis name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;

        internal static void Reset()
        {
            System.Array.Clear(held);
            System.Array.Clear(down);
            System.Array.Clear(up);
            keysDown.Clear();
            touchList.Clear();
            mousePosition = Vector3.zero;
        }

        // Touch events carry their finger (mouse and key events -1); a touch's MouseUp gets its last point.
        internal static void Apply((Event e, int finger)[] events)
        {
            System.Array.Clear(down);
            System.Array.Clear(up);
            keysDown.Clear();
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchList.Count; i++)
                touchList[i] = new Touch { fingerId = touchList[i].fingerId, position = touchList[i].position, phase = TouchPhase.Stationary };
            foreach ((Event e, int finger) in events)
            {
                var point = new Vector2(e.mousePosition.x, Screen.height - e.mousePosition.y);
                int b = e.button, i = touchList.FindIndex(t => t.fingerId == finger);
                Touch touch = i >= 0 ? touchList[i] : default;
                if (finger >= 0 && e.type == EventType.MouseDown)
                    touchList.Add(new Touch { fingerId = finger, position = point, phase = TouchPhase.Began });
                else if (finger >= 0 && i >= 0 && e.type == EventType.MouseDrag)
                    touchList[i] = new Touch { fingerId = finger, position = point, deltaPosition = touch.deltaPosition + point - touch.position, phase = touch.phase == TouchPhase.Began ? TouchPhase.Began : TouchPhase.Moved };
                else if (finger >= 0 && i >= 0 && e.type == EventType.MouseUp)
                {
                    touchList[i] = new Touch { fingerId = finger, position = touch.position, phase = TouchPhase.Ended };
                    e.mousePosition = new Vector2(touch.position.x, Screen.height - touch.position.y);
                }
                else if (finger < 0 && e.type == EventType.KeyDown) keysDown.Add(e.keyCode);
                else if (finger < 0 && e.isMouse)
                {
                    mousePosition = point;
                    if (e.type == EventType.MouseDown) held[b] = down[b] = true;
                    if (e.type == EventType.MouseUp) { held[b] = false; up[b] = true; }
                }
            }
        }
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>
    /// Only these three key codes exist here, with the same numbers Unity uses; Unity's enum has
    /// many more keys.
    /// </summary>
    public enum KeyCode { None = 0, Return = 13, Escape = 27 }
}

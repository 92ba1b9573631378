// Stand-in for the Unity engine (UnityEngine): Event, the IMGUI event being handled (set by the frame loop).
namespace UnityEngine
{
    public class Event
    {
        public static Event current { get; set; }
        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }
        public int button { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag;
        public void Use() => type = EventType.Used;
    }
}

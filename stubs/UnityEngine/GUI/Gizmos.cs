// Stand-in for the Unity engine (UnityEngine): Gizmos, editor scene drawing; nothing is drawn here.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}

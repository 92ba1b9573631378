// Stand-in for the Unity engine (UnityEngine): Font, a named font asset (no glyphs; text is measured by GUIStyle).
namespace UnityEngine
{
    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }
}

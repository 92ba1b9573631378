// Stand-in for the Unity engine (UnityEngine): GUIContent, the text an IMGUI control shows.
namespace UnityEngine
{
    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }
}

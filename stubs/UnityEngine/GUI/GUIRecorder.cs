// Stand-in for the Unity engine (UnityEngine): the record of what the IMGUI drew in this frame's Repaint pass
// (there is no renderer; the host and tests read it).
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIRecord
    {
        public string Kind;
        public Rect Rect;
        public string Text;
        public string Texture;
        public bool Enabled;
        public override string ToString() => $"{Kind} {Rect} \"{Text}\" [{Texture}]{(Enabled ? "" : " disabled")}";
    }

    public static class GUIRecorder
    {
        public static List<GUIRecord> Records = new List<GUIRecord>();
        public static void BeginFrame() => Records = new List<GUIRecord>();
    }
}

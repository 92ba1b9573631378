// Stand-in for the Unity engine (UnityEngine): RectOffset, the border widths of a GUIStyle.
namespace UnityEngine
{
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }
}

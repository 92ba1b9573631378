// Stand-in for the Unity engine (UnityEngine): GUIStyle and GUIStyleState; text is measured with a plain
// fixed metric: a wide (CJK) character is fontSize wide, any other 0.6 x fontSize; a line is 1.2 x fontSize high.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public static GUIStyle none { get; } = new GUIStyle();
        public GUIStyleState normal = new GUIStyleState(), active = new GUIStyleState();
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
        public RectOffset border = new RectOffset(0, 0, 0, 0);

        float Size => fontSize > 0 ? fontSize : 12f;
        float CharWidth(char c) => c >= '\u2E80' ? Size : Size * 0.6f;

        // The lines the text takes; with wordWrap and a width, a line breaks before the character that would pass it.
        List<float> Lines(string text, float wrapWidth)
        {
            List<float> lines = new List<float> { 0f };
            foreach (char c in text ?? "")
            {
                if (c == '\n') { lines.Add(0f); continue; }
                float w = CharWidth(c);
                if (wordWrap && wrapWidth > 0f && lines[^1] > 0f && lines[^1] + w > wrapWidth) lines.Add(0f);
                lines[^1] += w;
            }
            return lines;
        }

        public Vector2 CalcSize(GUIContent content)
        {
            List<float> lines = Lines(content.text, 0f);
            float width = 0f;
            foreach (float w in lines) width = Mathf.Max(width, w);
            return new Vector2(width, lines.Count * Size * 1.2f);
        }

        public float CalcHeight(GUIContent content, float width) => Lines(content.text, width).Count * Size * 1.2f;
    }
}

// Stand-in for the Unity engine (UnityEngine): GUI, immediate-mode controls. Nothing is rendered: in the Repaint
// pass every control is written to GUIRecorder with its screen rect; a Button fires on a MouseUp inside it when
// the press began inside it too. A group moves what is drawn inside it, and the record keeps only the part inside
// the group's rect, as the screen shows it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static readonly Stack<(Vector2 origin, Rect clip)> groups = new Stack<(Vector2, Rect)>();
        static int textFieldId, keyboardTextField = -1;
        static Vector2 pressed;

        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        // Called by the frame loop before each OnGUI pass.
        public static void ResetForEvent()
        {
            matrix = Matrix4x4.identity;
            color = Color.white;
            enabled = true;
            groups.Clear();
            textFieldId = 0;
            if (Event.current?.type == EventType.MouseDown) pressed = Event.current.mousePosition;
        }

        internal static Vector2 Unclip(Vector2 p) => groups.Count > 0 ? p + groups.Peek().origin : p;

        // The part of a rect that the groups leave visible (in the innermost group's coordinates).
        static Rect Clip(Rect r)
        {
            if (groups.Count == 0) return r;
            Rect c = groups.Peek().clip;
            float x = Mathf.Max(r.x, c.x), y = Mathf.Max(r.y, c.y);
            return new Rect(x, y, Mathf.Min(r.xMax, c.xMax) - x, Mathf.Min(r.yMax, c.yMax) - y);
        }

        // The rect on the screen: group offsets, then GUI.matrix (the bounds of the four corners).
        static Rect ScreenRect(Rect r)
        {
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (Vector2 c in new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax) })
            {
                Vector3 p = matrix.MultiplyPoint3x4(Unclip(c));
                x0 = Mathf.Min(x0, p.x); y0 = Mathf.Min(y0, p.y); x1 = Mathf.Max(x1, p.x); y1 = Mathf.Max(y1, p.y);
            }
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }

        static bool Repainting => Event.current != null && Event.current.type == EventType.Repaint;

        static void Record(string kind, Rect position, string text, Texture image, GUIStyle style)
        {
            Rect visible = Clip(position);
            if (!Repainting || visible.width < 0 || visible.height < 0) return;
            string texture = image != null ? image.name : style?.normal.background?.name;
            GUIRecorder.Records.Add(new GUIRecord { Kind = kind, Rect = ScreenRect(visible), Text = text, Texture = texture, Enabled = enabled });
        }

        static bool Hit(Rect position, EventType type)
        {
            Event e = Event.current;
            return enabled && e != null && e.type == type && ScreenRect(position).Contains(e.mousePosition);
        }

        public static void Label(Rect position, string text) => Record("Label", position, text, null, null);
        public static void Label(Rect position, string text, GUIStyle style) => Record("Label", position, text, null, style);

        static bool Button(Rect position, string text, Texture image, GUIStyle style)
        {
            Record("Button", position, text, image, style);
            if (!Hit(position, EventType.MouseUp) || !ScreenRect(position).Contains(pressed)) return false;
            Event.current.Use();
            return true;
        }

        public static bool Button(Rect position, string text, GUIStyle style) => Button(position, text, null, style);
        public static bool Button(Rect position, Texture image, GUIStyle style) => Button(position, null, image, style);

        public static void DrawTexture(Rect position, Texture image) => Record("DrawTexture", position, null, image, null);
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) => DrawTexture(position, image);

        // A click inside gives the field the keyboard; then each typed character is added (up to maxLength).
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            int id = textFieldId++;
            Event e = Event.current;
            if (Hit(position, EventType.MouseDown)) { keyboardTextField = id; e.Use(); }
            else if (enabled && id == keyboardTextField && e != null && e.type == EventType.KeyDown)
            {
                if (e.character >= ' ' && text.Length < maxLength) text += e.character;
                e.Use();
            }
            Record("TextField", position, text, null, style);
            return text;
        }

        public static void BeginGroup(Rect position)
        {
            Rect clip = Clip(position);
            groups.Push((Unclip(new Vector2(position.x, position.y)), new Rect(clip.x - position.x, clip.y - position.y, clip.width, clip.height)));
        }

        public static void BeginGroup(Rect position, string text)
        {
            if (!string.IsNullOrEmpty(text)) Label(position, text, GUIStyle.none);
            BeginGroup(position);
        }

        public static void EndGroup() => groups.Pop();
    }
}

// Stand-in for Unity's immediate-mode GUI: draws nothing. Each OnGUI pass records what was drawn (text or
// texture name, with its rect after groups and GUI.matrix); that record is the screen the player prints.
// GUI.Button returns true when a pending click lies inside it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class GUIStyle
    {
        public string name = string.Empty;
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; alignment = other.alignment; fontSize = other.fontSize;
        }
    }

    public class GUISkin : Object
    {
        readonly Dictionary<string, GUIStyle> m_styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);
        public GUISkin() { }
        /// <summary>A skin whose custom styles have the given names.</summary>
        public GUISkin(IEnumerable<string> styleNames) { foreach (string s in styleNames) m_styles[s] = new GUIStyle { name = s }; }
        public GUIStyle GetStyle(string name)
        {
            // Unity logs an error for a missing style and returns GUIStyle.none; here a new style
            // with that name is made and kept.
            if (!m_styles.TryGetValue(name, out GUIStyle s)) m_styles[name] = s = new GUIStyle { name = name };
            return s;
        }
        public GUIStyle FindStyle(string name) { GUIStyle s = null; if (name != null) m_styles.TryGetValue(name, out s); return s; }
        public GUIStyle window { get { return GetStyle("window"); } }
        public GUIStyle label { get { return GetStyle("label"); } }
        public GUIStyle button { get { return GetStyle("button"); } }
        public GUIStyle box { get { return GetStyle("box"); } }
    }

    /// <summary>One thing drawn in the last OnGUI pass.</summary>
    public struct GUIDrawn
    {
        public string Kind;   // Label, Button, Box, Texture, Window, Slider
        public string Text;   // the text, or the texture's name
        public Rect Rect;     // on the screen
        public string Style;  // the style's name, if any
        public override string ToString() { return string.Format("{0,-20} {1,-42} \"{2}\"", Kind + (string.IsNullOrEmpty(Style) ? "" : "[" + Style + "]"), Rect, Text); }
    }

    public static class GUI
    {
        static readonly Stack<Vector2> s_groups = new Stack<Vector2>();
        static List<GUIDrawn> s_drawing = new List<GUIDrawn>();
        static List<GUIDrawn> s_lastPass = new List<GUIDrawn>();
        static Vector2? s_click;
        static bool s_clickUsed;
        static GUISkin s_skin = new GUISkin();

        public static Color color = Color.white;
        public static int depth;
        public static bool enabled = true;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static GUISkin skin { get { return s_skin; } set { s_skin = value ?? new GUISkin(); } }

        /// <summary>What the last OnGUI pass drew.</summary>
        public static IReadOnlyList<GUIDrawn> Drawn { get { return s_lastPass; } }
        /// <summary>A click at a screen point, taken by the next OnGUI pass.</summary>
        public static void Click(float x, float y) { s_click = new Vector2(x, y); s_clickUsed = false; }

        internal static void BeginPass() { s_drawing = new List<GUIDrawn>(); s_groups.Clear(); matrix = Matrix4x4.identity; color = Color.white; }
        internal static void EndPass() { s_lastPass = s_drawing; if (s_click.HasValue) s_click = null; }

        static Rect ToScreen(Rect r)
        {
            Vector2 o = s_groups.Count > 0 ? s_groups.Peek() : Vector2.zero;
            Vector3 a = matrix.MultiplyPoint(new Vector3(r.x + o.x, r.y + o.y, 0));
            Vector3 b = matrix.MultiplyPoint(new Vector3(r.x + o.x + r.width, r.y + o.y + r.height, 0));
            return new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
        }

        internal static Rect Record(string kind, string text, Rect r, GUIStyle style = null)
        {
            Rect screen = ToScreen(r);
            s_drawing.Add(new GUIDrawn { Kind = kind, Text = text ?? string.Empty, Rect = screen, Style = style == null ? null : style.name });
            return screen;
        }

        static bool Clicked(Rect screen)
        {
            // A single pending click, with no mouse-down and mouse-up events as in Unity, makes at
            // most one control report true.
            if (!enabled || !s_click.HasValue || s_clickUsed || !screen.Contains(s_click.Value)) return false;
            s_clickUsed = true;
            return true;
        }

        public static void Label(Rect r, string text) { Record("Label", text, r); }
        public static void Label(Rect r, string text, GUIStyle style) { Record("Label", text, r, style); }
        public static void Label(Rect r, Texture tex) { Record("Label", tex == null ? "" : tex.name, r); }
        public static void Box(Rect r, string text) { Record("Box", text, r); }
        public static void Box(Rect r, string text, GUIStyle style) { Record("Box", text, r, style); }
        public static void Box(Rect r, Texture tex) { Record("Box", tex == null ? "" : tex.name, r); }
        public static bool Button(Rect r, string text) { return Clicked(Record("Button", text, r)); }
        public static bool Button(Rect r, string text, GUIStyle style) { return Clicked(Record("Button", text, r, style)); }
        public static bool Button(Rect r, Texture tex) { return Clicked(Record("Button", tex == null ? "" : tex.name, r)); }
        /// <summary>
        /// The style is dropped here.
        /// </summary>
        public static bool Button(Rect r, Texture tex, GUIStyle style) { return Button(r, tex); }
        public static void DrawTexture(Rect r, Texture tex) { if (tex != null) Record("Texture", tex.name, r); }
        /// <summary>
        /// The scale mode is ignored: the recorded rect is the given one.
        /// </summary>
        public static void DrawTexture(Rect r, Texture tex, ScaleMode mode) { DrawTexture(r, tex); }
        public static void DrawTexture(Rect r, Texture tex, ScaleMode mode, bool alphaBlend) { DrawTexture(r, tex); }
        public static float HorizontalSlider(Rect r, float value, float left, float right)
        {
            // Dragging is not simulated, so the value always comes back unchanged.
            Record("Slider", value + " / " + right, r);
            return value;
        }

        public static void BeginGroup(Rect r)
        {
            Vector2 o = s_groups.Count > 0 ? s_groups.Peek() : Vector2.zero;
            s_groups.Push(new Vector2(o.x + r.x, o.y + r.y));
        }
        public static void BeginGroup(Rect r, GUIStyle style) { BeginGroup(r); }
        public static void EndGroup() { if (s_groups.Count > 0) s_groups.Pop(); }
        public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view)
        {
            // Nothing is clipped, and the scroll position is returned unchanged.
            BeginGroup(new Rect(position.x - scroll.x, position.y - scroll.y, view.width, view.height));
            return scroll;
        }
        public static void EndScrollView() { EndGroup(); }

        public static void SetNextControlName(string name) { }
        public static void FocusControl(string name) { }

        public delegate void WindowFunction(int id);
    }

    public static class GUILayout
    {
        public static Rect Window(int id, Rect r, GUI.WindowFunction func, string title, params GUILayoutOption[] options) { return Window(id, r, func, title, null, options); }
        /// <summary>
        /// Unlike Unity, the window keeps the given rect instead of being sized by its contents,
        /// the style and options are ignored, and its function runs once in this pass with the
        /// rect's corner as origin.
        /// </summary>
        public static Rect Window(int id, Rect r, GUI.WindowFunction func, string title, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Record("Window", title, r);
            GUI.BeginGroup(r);
            func(id);
            GUI.EndGroup();
            return r;
        }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
    }

    public class GUILayoutOption { }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivot)
        {
            Matrix4x4 toPivot = Matrix4x4.TRS(new Vector3(pivot.x, pivot.y, 0), Quaternion.identity, Vector3.one);
            Matrix4x4 back = Matrix4x4.TRS(new Vector3(-pivot.x, -pivot.y, 0), Quaternion.identity, Vector3.one);
            GUI.matrix = toPivot * Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, angle), Vector3.one) * back * GUI.matrix;
        }
    }
}

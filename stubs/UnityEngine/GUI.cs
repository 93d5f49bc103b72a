// Stand-in for the Unity engine, not Unity itself: immediate-mode GUI with no rendering. Each draw call
// is recorded in GUI.drawn, which is the stand-in renderer's screen for the last frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture { }

    public class Texture2D : Texture
    {
        public static readonly Texture2D whiteTexture = new Texture2D();
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { }
    }

    public class Font { }

    public enum TextAnchor { MiddleCenter }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public Font font;
        public int fontSize;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            font = other.font;
            fontSize = other.fontSize;
        }
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static GUISkin skin = new GUISkin();

        // In drawing order; content is the texture or the text.
        public static readonly List<(Rect rect, Color color, object content)> drawn = new List<(Rect, Color, object)>();

        public static void DrawTexture(Rect position, Texture image) => drawn.Add((position, color, image));
        public static void Box(Rect position, string text, GUIStyle style) => drawn.Add((position, color, text));
    }
}

// Stand-in for the Unity engine (plain replacement; Unity cannot run here).

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    // Draws nothing; the last label's text is kept for the player to show.
    public class GUI
    {
        public static string LastLabel { get; private set; }
        static GUI() { Engine.OnReset += () => LastLabel = null; }
        public static void Label(Rect position, string text, GUIStyle style) { LastLabel = text; }
    }
}

// No UI type is used; the namespace needs one type to exist for other assemblies.
namespace UnityEngine.UI { internal static class Namespace { } }

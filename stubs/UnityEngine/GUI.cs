// Stand-in for UnityEngine's immediate-mode GUI (the engine is not to be had): each frame's OnGUI
// calls are recorded (Engine.GuiItems); a button answers true once when the host pressed its label
// (Engine.PressGuiButton), a text area answers what the host typed into it (Engine.SetGuiField).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>One thing an OnGUI drew: Kind is Box, Button, TextArea, BeginGroup or EndGroup;
    /// Field numbers the text areas of a frame from 0 (else -1).</summary>
    public sealed class GuiItem
    {
        public string Kind;
        public string Text;
        public int Field = -1;

        public override string ToString()
        {
            return Field >= 0 ? Kind + " " + Field + ": " + Text : Kind + ": " + Text;
        }
    }

    public static class GUI
    {
        internal static List<GuiItem> sDrawn = new List<GuiItem>();
        internal static readonly List<string> sPressed = new List<string>();
        internal static readonly Dictionary<int, string> sTyped = new Dictionary<int, string>();
        internal static int sFieldCount;

        private static GuiItem Draw(string aKind, string aText)
        {
            GuiItem lItem = new GuiItem { Kind = aKind, Text = aText ?? "" };
            sDrawn.Add(lItem);
            return lItem;
        }

        public static void BeginGroup(Rect aRect)
        {
            Draw("BeginGroup", "");
        }

        public static void EndGroup()
        {
            Draw("EndGroup", "");
        }

        public static void Box(Rect aRect, string aText)
        {
            Draw("Box", aText);
        }

        public static bool Button(Rect aRect, string aText)
        {
            Draw("Button", aText);
            return sPressed.Remove(aText ?? "");
        }

        public static string TextArea(Rect aRect, string aText)
        {
            int lField = sFieldCount++;
            if (sTyped.TryGetValue(lField, out string lTyped))
            {
                sTyped.Remove(lField);
                aText = lTyped;
            }
            Draw("TextArea", aText).Field = lField;
            return aText;
        }
    }
}

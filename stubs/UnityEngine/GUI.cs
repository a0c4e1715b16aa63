// Stand-in for UnityEngine's immediate-mode GUI (the engine is not to be had): each frame's OnGUI
// calls are recorded (Engine.GuiItems); a button answers true once when the host pressed its label
// (Engine.PressGuiButton), a text area answers what the host typed into it (Engine.SetGuiField).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>One thing an OnGUI drew: mKind is Box, Button or TextArea; mField numbers the
    /// text areas of a frame from 0 (else -1).</summary>
    public sealed class GuiItem
    {
        public string mKind;
        public string mText;
        public int mField = -1;

        public override string ToString()
        {
            return mField >= 0 ? mKind + " " + mField + ": " + mText : mKind + ": " + mText;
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
            GuiItem lItem = new GuiItem { mKind = aKind, mText = aText ?? "" };
            sDrawn.Add(lItem);
            return lItem;
        }

        public static void BeginGroup(Rect aRect)
        {
        }

        public static void EndGroup()
        {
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
            Draw("TextArea", aText).mField = lField;
            return aText;
        }
    }
}

// Stand-in for 2D Toolkit's text mesh (a text that keeps its string, colour and sorting order).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    /// <summary>Height of one line and width of one character, in world units, for size estimates.</summary>
    public const float cLineHeight = 1f;
    public const float cCharWidth = 0.5f;

    private string mText = string.Empty;
    public Color color = new Color(1f, 1f, 1f, 1f);
    public int SortingOrder;

    /// <summary>The shown text; null reads back as "".</summary>
    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }

    /// <summary>
    /// The box aString would take: one line height per line (downwards from y = 0) and one
    /// character width per character of its longest line (rightwards from x = 0).
    /// </summary>
    public Bounds GetEstimatedMeshBoundsForString(string aString)
    {
        string[] lLines = (aString ?? string.Empty).Split('\n');
        int lLongest = 0;
        foreach (string lLine in lLines)
        {
            lLongest = System.Math.Max(lLongest, lLine.Length);
        }
        float lWidth = lLongest * cCharWidth;
        float lHeight = lLines.Length * cLineHeight;
        return new Bounds(new Vector3(lWidth / 2f, -lHeight / 2f, 0f), new Vector3(lWidth, lHeight, 0f));
    }
}

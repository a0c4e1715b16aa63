/*
 * Drives one scene as a player would. The constructor resets the engine, points
 * Application.dataPath at the Assets folder, builds the scene through MainScene and runs it
 * briefly. Execute then reads one text command, acts on tk2d UI objects, engine input or
 * GameObjects, and advances game time. Screen prints what is visible by taking every loaded
 * component of a few types and keeping those whose object is active in the hierarchy. FindItem and
 * Find use the same walk to pick a target by name or path suffix. The quit flag is the only state
 * a Host keeps between commands; the rest lives in Engine.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Does Unity's part for one scene: loads it, runs frames and carries out the player's typed
/// commands (see Help). Tests drive the game in-process through Execute, as the player does.
/// </summary>
public class Host
{
    /// <summary>
    /// The same text is appended to the error for an unknown command.
    /// </summary>
    public const string Help = "commands: screen | click NAME | hover NAME | unhover NAME | type NAME TEXT | key Escape|Return | "
        + "mouse | wait SECONDS | press LABEL | field N TEXT | send OBJECT METHOD ARG | quit";
    /// <summary>Seconds of game time run after each command.</summary>
    public const float cSettle = 0.2f;

    /// <summary>True after `quit` or Application.Quit.</summary>
    public bool Done { get { return mQuit || Engine.QuitRequested; } }
    /// <summary>
    /// Set only by the quit command and never cleared, so once Done is true a Host stays done.
    /// </summary>
    private bool mQuit;

    /// <summary>Resets the engine and loads the scene of aMode: "game", "server" or "client".</summary>
    public Host(string aMode = "game")
    {
        Engine.Reset();
        // dataPath is set before LoadScene, so anything read from it while the scene is built or
        // starts up already sees the found Assets folder.
        Application.dataPath = FindAssets();
        Engine.LoadScene(() =>
        {
            // Any mode other than exactly "game" builds the legacy scene, and only exactly
            // "server" gives the server, so "Game" or "x" gives the client scene.
            if (aMode == "game")
            {
                MainScene.Build();
            }
            else
            {
                MainScene.BuildLegacy(aMode == "server");
            }
        });
        // Runs one settle period, so the scene's start-up frames have run before the first
        // Execute.
        Engine.Run(cSettle);
    }

    /// <summary>The Assets folder: the first one holding Resources, walking up from the current
    /// directory, then from the program's own folder, then from this source file's (a build
    /// with HelperOut puts the program outside the tree).</summary>
    public static string FindAssets([System.Runtime.CompilerServices.CallerFilePath] string aSource = "")
    {
        // Tries three starting points in order and walks each one up to its root; a null directory
        // for the source path falls back to ".".
        foreach (string lStart in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, Path.GetDirectoryName(aSource) ?? "." })
        {
            for (DirectoryInfo d = new DirectoryInfo(lStart); d != null; d = d.Parent)
            {
                // A folder only counts if it holds Assets/Resources. For example, a program in
                // repo/bin/Debug finds repo/Assets when repo/Assets/Resources exists.
                if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources")))
                {
                    return Path.Combine(d.FullName, "Assets");
                }
            }
        }
        // If nothing is found, dataPath keeps whatever value it already had.
        return Application.dataPath;
    }

    /// <summary>Carries out one command line and returns what it printed (lines ending in \n).</summary>
    public string Execute(string aCommand)
    {
        StringBuilder lOut = new StringBuilder();
        // Null becomes empty. The line splits into at most two parts: the verb, and the rest kept
        // whole as arguments. So "type ChatInput hello there" gives verb "type" and args
        // "ChatInput hello there".
        string[] lWords = (aCommand ?? string.Empty).Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string lArgs = lWords.Length > 1 ? lWords[1] : string.Empty;
        // Every command runs this much game time afterwards, unless a case below changes it.
        float lRun = cSettle;
        switch (lWords.Length > 0 ? lWords[0] : string.Empty)
        {
            // A blank line prints nothing and runs no time.
            case "":
                return string.Empty;
            case "screen":
                Screen(lOut);
                // Screen only reads state, so no game time passes.
                lRun = 0;
                break;
            case "click":
            case "hover":
            case "unhover":
                // FindItem skips buttons whose collider is off, so such a button reports as
                // missing.
                tk2dUIItem lItem = FindItem(lArgs);
                if (lItem == null)
                {
                    lOut.AppendLine("error: no clickable button " + lArgs);
                }
                else if (lWords[0] == "click")
                {
                    lItem.Click();
                }
                else if (lWords[0] == "hover")
                {
                    lItem.HoverOver();
                }
                else
                {
                    lItem.HoverOut();
                }
                break;
            case "type":
                string[] lNameText = lArgs.Split(new[] { ' ' }, 2);
                // Text inputs are matched by name or path alone, with no clickability test.
                tk2dUITextInput lInput = Find<tk2dUITextInput>(lNameText[0], i => true);
                if (lInput == null)
                {
                    lOut.AppendLine("error: no text input " + lNameText[0]);
                }
                else
                {
                    // The text keeps its spaces; with no text after the name, the input is
                    // cleared.
                    lInput.Text = lNameText.Length > 1 ? lNameText[1] : string.Empty;
                }
                break;
            case "key":
                // The match ignores case, so "key escape" and "key Escape" press the same key.
                if (Enum.TryParse(lArgs, true, out KeyCode lKey))
                {
                    Engine.PressKey(lKey);
                }
                else
                {
                    lOut.AppendLine("error: no key " + lArgs);
                }
                break;
            case "mouse":
                Engine.PressMouse();
                break;
            case "wait":
                // Invariant culture makes "0.5" parse in any locale. The parsed value replaces the
                // settle time, so "wait 3" runs 3 seconds instead of 0.2. A bad number still runs
                // the default settle.
                if (float.TryParse(lArgs, NumberStyles.Float, CultureInfo.InvariantCulture, out float lSeconds))
                {
                    lRun = lSeconds;
                }
                else
                {
                    lOut.AppendLine("error: wait needs seconds");
                }
                break;
            case "press":
                Engine.PressGuiButton(lArgs);
                break;
            case "field":
                string[] lField = lArgs.Split(new[] { ' ' }, 2);
                // The first word must be an integer; everything after it, spaces included, is the
                // field's text.
                if (int.TryParse(lField[0], out int lNumber))
                {
                    Engine.SetGuiField(lNumber, lField.Length > 1 ? lField[1] : string.Empty);
                }
                else
                {
                    lOut.AppendLine("error: field needs a number");
                }
                break;
            case "send":
                // Splits into object, method and argument (the rest). With only an object name,
                // lSend has one part and the target stays null, so "send X" reports no object even
                // if X exists.
                string[] lSend = lArgs.Split(new[] { ' ' }, 3);
                GameObject lTarget = lSend.Length > 1 ? GameObject.Find(lSend[0]) : null;
                if (lTarget == null)
                {
                    lOut.AppendLine("error: no object " + lSend[0]);
                }
                else if (lSend.Length > 2)
                {
                    // The argument is always passed as a string.
                    lTarget.SendMessage(lSend[1], lSend[2]);
                }
                else
                {
                    lTarget.SendMessage(lSend[1]);
                }
                break;
            case "quit":
                mQuit = true;
                lRun = 0;
                break;
            default:
                lOut.AppendLine("error: unknown command. " + Help);
                lRun = 0;
                break;
        }
        // A zero or negative wait runs no frames at all.
        if (lRun > 0)
        {
            Engine.Run(lRun);
        }
        return lOut.ToString();
    }

    /// <summary>What is visible: texts, buttons that take clicks, text inputs, sprites (alpha and
    /// rotation when not plain) and what the last OnGUI drew.</summary>
    private static void Screen(StringBuilder aOut)
    {
        // Sections print in a fixed order: texts, inputs, buttons, sprites, audio, then GUI.
        // Within a section the order is whatever FindObjectsOfTypeAll returns.
        foreach (Component c in Visible(typeof(tk2dTextMesh)))
        {
            tk2dTextMesh lText = (tk2dTextMesh)c;
            // Empty or fully transparent texts are left out. Newlines are escaped, so every entry
            // stays on one output line.
            if (lText.text != string.Empty && lText.color.a > 0f)
            {
                aOut.AppendLine("text " + c.name + ": " + lText.text.Replace("\n", "\\n") + Alpha(lText.color));
            }
        }
        foreach (Component c in Visible(typeof(tk2dUITextInput)))
        {
            aOut.AppendLine("input " + c.name + ": " + ((tk2dUITextInput)c).Text);
        }
        foreach (Component c in Visible(typeof(tk2dUIItem)))
        {
            // Only items that can take a click are listed, the same test FindItem uses.
            if (((tk2dUIItem)c).IsClickable)
            {
                aOut.AppendLine("button " + c.name);
            }
        }
        foreach (Component c in Visible(typeof(tk2dSprite)))
        {
            tk2dSprite lSprite = (tk2dSprite)c;
            string lName = lSprite.GetCurrentSpriteDef().name;
            float lAngle = c.transform.eulerAngles.z;
            // Fully transparent sprites are skipped, even though their name and angle were read
            // above.
            if (lSprite.color.a <= 0f)
            {
                continue;
            }
            // Rotation shows only when the z angle is non-zero and keeps one decimal, so 12.34
            // prints " rotation=12.3".
            aOut.AppendLine("sprite " + c.name + (lName != string.Empty ? " [" + lName + "]" : string.Empty) + Alpha(lSprite.color)
                + (lAngle != 0f ? " rotation=" + lAngle.ToString("0.#", CultureInfo.InvariantCulture) : string.Empty));
        }
        // Not filtered through Visible, unlike the sections above; any source that reports
        // isPlaying is listed.
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfTypeAll(typeof(AudioSource)))
        {
            AudioSource lSource = (AudioSource)o;
            if (lSource.isPlaying)
            {
                aOut.AppendLine("audio " + lSource.name + " playing" + (lSource.mute ? " muted" : string.Empty));
            }
        }
        foreach (GuiItem lGui in Engine.GuiItems)
        {
            // Each entry prints through GuiItem's own string form.
            aOut.AppendLine("gui " + lGui);
        }
    }

    private static string Alpha(Color aColor)
    {
        // Full opacity adds nothing; 0.25 adds " alpha=0.25".
        return aColor.a < 1f ? " alpha=" + aColor.a.ToString("0.###", CultureInfo.InvariantCulture) : string.Empty;
    }

    private static List<Component> Visible(Type aType)
    {
        // FindObjectsOfTypeAll also returns components on inactive objects. The filter keeps those
        // whose object and every ancestor are active; a component's own enabled flag is not
        // checked.
        List<Component> lFound = new List<Component>();
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfTypeAll(aType))
        {
            if (o is Component c && c.gameObject.activeInHierarchy)
            {
                lFound.Add(c);
            }
        }
        return lFound;
    }

    /// <summary>The object's path from its root, "Root/A/B".</summary>
    public static string PathOf(Transform aTransform)
    {
        // Recursive up to the root, so a card under Board gives
        // "MainGame/Battleground/Board/Opponent/Hand/HandCard0".
        return aTransform.parent == null ? aTransform.name : PathOf(aTransform.parent) + "/" + aTransform.name;
    }

    /// <summary>A shown button of that name (or ending in that path, e.g. "Opponent/Hand/HandCard0") whose collider is on.</summary>
    public static tk2dUIItem FindItem(string aName)
    {
        return Find<tk2dUIItem>(aName, i => i.IsClickable);
    }

    private static T Find<T>(string aName, Predicate<T> aTest) where T : Component
    {
        foreach (Component c in Visible(typeof(T)))
        {
            // A name matches exactly, or, if it contains '/', as the end of the full path after a
            // '/'. So "Hand/HandCard0" matches both sides' hands, and the first one found is
            // returned.
            if ((c.name == aName || aName.Contains('/') && PathOf(c.transform).EndsWith("/" + aName)) && aTest((T)c))
            {
                return (T)c;
            }
        }
        return null;
    }
}

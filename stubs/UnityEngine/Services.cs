// Stand-in for UnityEngine's static services (the engine is not to be had): Time, Input, Screen,
// Application, PlayerPrefs, Resources, TextAsset, Debug. Their state is set by Engine.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>Virtual time: each frame adds Engine.cStep seconds (scaled by timeScale for game time).</summary>
    public static class Time
    {
        internal static double sRealtime;
        internal static float sDeltaTime;
        internal static int sFrameCount;

        public static float timeScale = 1f;
        public static float deltaTime { get { return sDeltaTime; } }
        public static float realtimeSinceStartup { get { return (float)sRealtime; } }
    }

    public enum KeyCode { Return = 13, Escape = 27 }

    /// <summary>Answers what the host pressed (Engine.PressKey, PressMouse) for exactly one frame.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<int> sButtonsDown = new HashSet<int>();

        public static Vector3 mousePosition
        {
            // This stub always gives the origin, whatever the host does; Unity gives the pointer's
            // current position in pixels.
            get { return Vector3.zero; }
        }

        public static bool GetKeyDown(KeyCode aKey)
        {
            return sKeysDown.Contains(aKey);
        }

        public static bool GetMouseButtonDown(int aButton)
        {
            return sButtonsDown.Contains(aButton);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1024 by 768 in this stub, where Unity reports the size of
        /// the current window or screen.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7 }

    public static class Application
    {
        /// <summary>The game's Assets folder; the host sets it.</summary>
        public static string dataPath = Path.GetFullPath("Assets");

        /// <summary>Always the editor: the game runs here as in the editor, never as a built player.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }

        public static bool isEditor { get { return true; } }
        public static bool isWebPlayer { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        /// <summary>Prints the script a web page would run.</summary>
        public static void ExternalEval(string aScript)
        {
            Console.WriteLine("ExternalEval: " + aScript);
        }

        /// <summary>Prints the call a web page would receive, strings quoted.</summary>
        public static void ExternalCall(string aFunctionName, params object[] aArgs)
        {
            List<string> lArgs = new List<string>();
            foreach (object lArg in aArgs)
            {
                lArgs.Add(lArg is string s ? "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"" : Convert.ToString(lArg, System.Globalization.CultureInfo.InvariantCulture));
            }
            Console.WriteLine("ExternalCall: " + aFunctionName + "(" + string.Join(", ", lArgs) + ")");
        }
    }

    /// <summary>Key/value settings kept in the file Engine.PlayerPrefsPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> sValues;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (sValues == null)
                {
                    sValues = new Dictionary<string, string>();
                    if (File.Exists(Engine.PlayerPrefsPath))
                    {
                        foreach (string lLine in File.ReadAllLines(Engine.PlayerPrefsPath))
                        {
                            List<string> lFields = Engine.SplitLine(lLine);
                            if (lFields.Count == 2 && lFields[0].Length > 0)
                            {
                                sValues[lFields[0]] = lFields[1];
                            }
                        }
                    }
                }
                return sValues;
            }
        }

        /// <summary>Forgets the values held in memory; the next read loads the file again.</summary>
        internal static void Forget()
        {
            sValues = null;
        }

        public static bool HasKey(string aKey)
        {
            return Values.ContainsKey(aKey);
        }

        public static string GetString(string aKey, string aDefault = "")
        {
            return Values.TryGetValue(aKey, out string lValue) ? lValue : aDefault;
        }

        public static void SetString(string aKey, string aValue)
        {
            Values[aKey] = aValue ?? "";
            Save();
        }

        public static void Save()
        {
            StringBuilder lText = new StringBuilder();
            foreach (KeyValuePair<string, string> lPair in Values)
            {
                lText.Append(Engine.JoinLine(new List<string> { lPair.Key, lPair.Value })).Append('\n');
            }
            string lFolder = Path.GetDirectoryName(Path.GetFullPath(Engine.PlayerPrefsPath));
            Directory.CreateDirectory(lFolder);
            File.WriteAllText(Engine.PlayerPrefsPath, lText.ToString());
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string aText)
        {
            text = aText;
        }

        public string text { get; }
    }

    /// <summary>Loads text assets from dataPath/Resources/&lt;path&gt;.xml.</summary>
    public static class Resources
    {
        public static Object Load(string aPath)
        {
            return Load(aPath, typeof(Object));
        }

        public static Object Load(string aPath, Type aType)
        {
            string lFile = Path.Combine(Application.dataPath, "Resources", aPath + ".xml");
            // Only a TextAsset read from a .xml file can be found here; asking for any other asset
            // type or file kind gives null, where Unity loads every asset type kept in a Resources
            // folder.
            if (!aType.IsAssignableFrom(typeof(TextAsset)) || !File.Exists(lFile))
            {
                return null;
            }
            TextAsset lAsset = new TextAsset(File.ReadAllText(lFile));
            lAsset.name = Path.GetFileName(aPath);
            return lAsset;
        }
    }

    /// <summary>Prints to the console; errors and exceptions are also kept in Engine.Errors.</summary>
    public static class Debug
    {
        public static void Log(object aMessage, Object aContext = null)
        {
            Console.WriteLine(aMessage);
        }

        public static void LogWarning(object aMessage, Object aContext = null)
        {
            Console.WriteLine("Warning: " + aMessage);
        }

        public static void LogError(object aMessage, Object aContext = null)
        {
            Engine.sErrors.Add(Convert.ToString(aMessage));
            Console.WriteLine("Error: " + aMessage);
        }

        public static void LogException(Exception aException, Object aContext = null)
        {
            Engine.sErrors.Add(aException.GetType().Name + ": " + aException.Message);
            List<string> lLines = new List<string>();
            foreach (string lLine in aException.ToString().Split('\n'))
            {
                string lTrimmed = lLine.TrimStart();
                if (!lTrimmed.StartsWith("at System.Reflection.") && !lTrimmed.StartsWith("at UnityEngine.Engine.")
                    && !lTrimmed.StartsWith("at InvokeStub_"))
                {
                    lLines.Add(lLine.TrimEnd('\r'));
                }
            }
            Console.WriteLine("Exception: " + string.Join("\n", lLines));
        }
    }
}

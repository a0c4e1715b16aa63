// Stand-in runtime for Unity's player loop (the engine is not to be had): the host, the tests and the
// other stand-ins drive frames and schedule work through it. Not a Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags cMethods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly List<GameObject> sObjects = new List<GameObject>();
        private static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> sCallbacks = new Dictionary<(Type, string), MethodInfo>();
        private static List<Action> sLater = new List<Action>();
        private static List<GuiItem> sGuiItems = new List<GuiItem>();
        private static string sPlayerPrefsPath = Path.Combine(Path.GetTempPath(), "unity-standin-playerprefs.txt");
        private static bool sDeferAwake;
        internal static readonly List<string> sErrors = new List<string>();

        /// <summary>Seconds of unscaled time each frame adds.</summary>
        public const float cStep = 0.05f;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>The file PlayerPrefs live in; setting it makes the next read load that file.</summary>
        public static string PlayerPrefsPath
        {
            get { return sPlayerPrefsPath; }
            set
            {
                sPlayerPrefsPath = value;
                PlayerPrefs.Forget();
            }
        }

        /// <summary>Every live GameObject, in creation order.</summary>
        public static IReadOnlyList<GameObject> AllObjects
        {
            get { return sObjects; }
        }

        /// <summary>What the last frame's OnGUI calls drew, in order.</summary>
        public static IReadOnlyList<GuiItem> GuiItems
        {
            get { return sGuiItems; }
        }

        /// <summary>Every error and exception logged since the last Reset.</summary>
        public static IReadOnlyList<string> Errors
        {
            get { return sErrors; }
        }

        /// <summary>Runs aAction at the start of the next frame, before Start and Update.</summary>
        public static void Later(Action aAction)
        {
            sLater.Add(aAction);
        }

        /// <summary>Runs aBuild with Awake held back, then wakes the active objects in creation order.</summary>
        public static void LoadScene(Action aBuild)
        {
            sDeferAwake = true;
            try
            {
                aBuild();
            }
            finally
            {
                sDeferAwake = false;
            }
            foreach (GameObject lObject in sObjects.ToArray())
            {
                foreach (Component lComponent in lObject.mComponents.ToArray())
                {
                    if (lObject.activeInHierarchy)
                    {
                        Wake(lComponent);
                    }
                }
            }
        }

        /// <summary>One frame: time, the Later queue, Start, Update, coroutines, OnGUI; then the
        /// one-frame input is cleared.</summary>
        public static void Frame()
        {
            Time.sFrameCount++;
            // Every frame adds exactly cStep of unscaled time, so deltaTime is always 0.05 times
            // timeScale (0.1 at timeScale 2), unlike Unity's measured frame times.
            Time.sDeltaTime = cStep * Time.timeScale;
            Time.sRealtime += cStep;
            List<Action> lLater = sLater;
            sLater = new List<Action>();
            foreach (Action lAction in lLater)
            {
                try
                {
                    lAction();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            List<MonoBehaviour> lBehaviours = Behaviours();
            foreach (MonoBehaviour lBehaviour in lBehaviours)
            {
                if (Runs(lBehaviour) && !lBehaviour.mStarted)
                {
                    lBehaviour.mStarted = true;
                    Callback(lBehaviour, "Start");
                }
            }
            // Only Start, Update and OnGUI are called each frame; there is no FixedUpdate,
            // LateUpdate, OnEnable or OnDisable step as in Unity's player loop.
            foreach (MonoBehaviour lBehaviour in lBehaviours)
            {
                if (Runs(lBehaviour) && lBehaviour.mStarted)
                {
                    Callback(lBehaviour, "Update");
                }
            }
            foreach (Coroutine lCoroutine in sCoroutines.ToArray())
            {
                if (!lCoroutine.mDone && lCoroutine.mSteppedFrame != Time.sFrameCount && Ready(lCoroutine))
                {
                    Advance(lCoroutine);
                }
            }
            GUI.sDrawn = new List<GuiItem>();
            GUI.sFieldCount = 0;
            foreach (MonoBehaviour lBehaviour in Behaviours())
            {
                if (Runs(lBehaviour) && lBehaviour.mStarted)
                {
                    // OnGUI runs once per frame here, while Unity can call it several times per
                    // frame, once per GUI event such as layout, repaint and input.
                    Callback(lBehaviour, "OnGUI");
                }
            }
            sGuiItems = GUI.sDrawn;
            GUI.sDrawn = new List<GuiItem>();
            GUI.sPressed.Clear();
            GUI.sTyped.Clear();
            Input.sKeysDown.Clear();
            Input.sButtonsDown.Clear();
        }

        /// <summary>Runs frames until that many seconds of unscaled time have passed.</summary>
        public static void Run(float aSeconds)
        {
            double lEnd = Time.sRealtime + aSeconds - 1e-6;
            while (Time.sRealtime < lEnd)
            {
                Frame();
            }
        }

        /// <summary>Forgets every object, coroutine, queued action, time, input, GUI state, error and
        /// network state. PlayerPrefsPath and Application.dataPath stay.</summary>
        public static void Reset()
        {
            foreach (GameObject lObject in sObjects)
            {
                lObject.mDestroyed = true;
            }
            sObjects.Clear();
            sCoroutines.Clear();
            sLater.Clear();
            sErrors.Clear();
            sGuiItems = new List<GuiItem>();
            GUI.sDrawn = new List<GuiItem>();
            GUI.sPressed.Clear();
            GUI.sTyped.Clear();
            Input.sKeysDown.Clear();
            Input.sButtonsDown.Clear();
            Time.sRealtime = 0;
            Time.sDeltaTime = 0f;
            Time.sFrameCount = 0;
            Time.timeScale = 1f;
            QuitRequested = false;
            sDeferAwake = false;
            PlayerPrefs.Forget();
            Network.Clear();
        }

        /// <summary>The key is down (GetKeyDown) during the next frame only.</summary>
        public static void PressKey(KeyCode aKey)
        {
            Input.sKeysDown.Add(aKey);
        }

        /// <summary>The left mouse button goes down during the next frame only.</summary>
        public static void PressMouse()
        {
            Input.sButtonsDown.Add(0);
        }

        /// <summary>The next frame's GUI.Button with this label answers true (once).</summary>
        public static void PressGuiButton(string aLabel)
        {
            GUI.sPressed.Add(aLabel);
        }

        /// <summary>The next frame's text area number aField (from 0, in drawing order) answers aText.</summary>
        public static void SetGuiField(int aField, string aText)
        {
            GUI.sTyped[aField] = aText;
        }

        // ---- What the UnityEngine stand-ins call ----

        internal static void Register(GameObject aObject)
        {
            sObjects.Add(aObject);
        }

        internal static void Added(Component aComponent)
        {
            if (!sDeferAwake && aComponent.mGameObject.activeInHierarchy)
            {
                Wake(aComponent);
            }
        }

        internal static void ActiveChanged(GameObject aObject, bool aWasActive)
        {
            bool lActive = aObject.activeInHierarchy;
            if (lActive && !aWasActive && !sDeferAwake)
            {
                Activate(aObject);
            }
            else if (!lActive && aWasActive)
            {
                Deactivate(aObject);
            }
        }

        private static void Activate(GameObject aObject)
        {
            foreach (Component lComponent in aObject.mComponents.ToArray())
            {
                if (!aObject.activeInHierarchy)
                {
                    return;
                }
                Wake(lComponent);
            }
            foreach (Transform lChild in aObject.transform.mChildren.ToArray())
            {
                if (lChild.mGameObject.mActiveSelf && aObject.activeInHierarchy)
                {
                    Activate(lChild.mGameObject);
                }
            }
        }

        private static void Deactivate(GameObject aObject)
        {
            foreach (Component lComponent in aObject.mComponents.ToArray())
            {
                Sleep(lComponent);
            }
            foreach (Transform lChild in aObject.transform.mChildren.ToArray())
            {
                if (lChild.mGameObject.mActiveSelf)
                {
                    Deactivate(lChild.mGameObject);
                }
            }
        }

        // Awake once, when its object is first active in hierarchy.
        private static void Wake(Component aComponent)
        {
            if (!aComponent.mAwoken)
            {
                aComponent.mAwoken = true;
                Callback(aComponent, "Awake");
            }
        }

        // The behaviour's coroutines stop (its object went inactive).
        private static void Sleep(Component aComponent)
        {
            if (aComponent is MonoBehaviour lBehaviour)
            {
                StopCoroutines(lBehaviour);
            }
        }

        private static bool Runs(MonoBehaviour aBehaviour)
        {
            return aBehaviour.mAwoken && aBehaviour.mEnabled && aBehaviour.mGameObject.activeInHierarchy;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> lBehaviours = new List<MonoBehaviour>();
            foreach (GameObject lObject in sObjects)
            {
                foreach (Component lComponent in lObject.mComponents)
                {
                    if (lComponent is MonoBehaviour lBehaviour)
                    {
                        lBehaviours.Add(lBehaviour);
                    }
                }
            }
            return lBehaviours;
        }

        // A parameterless method of that name (private too) on a MonoBehaviour's class or its bases.
        private static MethodInfo CallbackMethod(Type aType, string aName)
        {
            if (!sCallbacks.TryGetValue((aType, aName), out MethodInfo lMethod))
            {
                for (Type t = aType; lMethod == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    lMethod = t.GetMethod(aName, cMethods, null, Type.EmptyTypes, null);
                }
                sCallbacks[(aType, aName)] = lMethod;
            }
            return lMethod;
        }

        private static void Callback(Component aComponent, string aName)
        {
            MethodInfo lMethod = aComponent is MonoBehaviour ? CallbackMethod(aComponent.GetType(), aName) : null;
            if (lMethod != null)
            {
                Call(aComponent, lMethod, null);
            }
        }

        // Calls a script method; an exception is logged and the caller goes on, as in Unity.
        internal static object Call(object aTarget, MethodInfo aMethod, object[] aArgs)
        {
            try
            {
                return aMethod.Invoke(aTarget, aArgs);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void SendMessage(GameObject aObject, string aName, object aValue, bool aHasValue, bool aRequireReceiver)
        {
            bool lReceived = false;
            if (aObject.activeInHierarchy)
            {
                foreach (Component lComponent in aObject.mComponents.ToArray())
                {
                    MethodInfo lMethod = null;
                    for (Type t = lComponent.GetType(); lMethod == null && lComponent is MonoBehaviour && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        foreach (MethodInfo lCandidate in t.GetMethods(cMethods))
                        {
                            ParameterInfo[] lParams = lCandidate.GetParameters();
                            if (lCandidate.Name == aName && (lParams.Length == 0 || lParams.Length == 1 && aHasValue
                                && (aValue == null ? !lParams[0].ParameterType.IsValueType : lParams[0].ParameterType.IsInstanceOfType(aValue))))
                            {
                                if (lMethod == null || lParams.Length == 1)
                                {
                                    lMethod = lCandidate;
                                }
                            }
                        }
                    }
                    if (lMethod != null)
                    {
                        lReceived = true;
                        Call(lComponent, lMethod, lMethod.GetParameters().Length == 1 ? new object[] { aValue } : null);
                    }
                }
            }
            if (!lReceived && aRequireReceiver)
            {
                Debug.LogError("SendMessage " + aName + " has no receiver!" + (aObject.activeInHierarchy ? "" : " (object '" + aObject.name + "' is inactive)"));
            }
        }

        internal static GameObject Find(string aName)
        {
            string[] lParts = aName.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject lObject in sObjects)
            {
                if (lObject.name == lParts[0] && lObject.activeInHierarchy && (lParts.Length == 1 || lObject.transform.mParent == null))
                {
                    Transform lFound = lParts.Length == 1 ? lObject.transform : lObject.transform.Find(lParts[1]);
                    if (lFound != null && lFound.gameObject.activeInHierarchy)
                    {
                        return lFound.gameObject;
                    }
                }
            }
            return null;
        }

        internal static List<Object> FindComponents(Type aType, bool aIncludeInactive)
        {
            List<Object> lFound = new List<Object>();
            foreach (GameObject lObject in sObjects)
            {
                if (aIncludeInactive || lObject.activeInHierarchy)
                {
                    if (aType.IsInstanceOfType(lObject))
                    {
                        lFound.Add(lObject);
                    }
                    foreach (Component lComponent in lObject.mComponents)
                    {
                        if (aType.IsInstanceOfType(lComponent))
                        {
                            lFound.Add(lComponent);
                        }
                    }
                }
            }
            return lFound;
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour aOwner, IEnumerator aRoutine)
        {
            if (aRoutine == null || aOwner.mGameObject == null || !aOwner.mGameObject.activeInHierarchy)
            {
                Debug.LogError(aRoutine == null ? "StartCoroutine: no routine given"
                    : "Coroutine couldn't be started because the game object '" + aOwner.name + "' is inactive!");
                return null;
            }
            Coroutine lCoroutine = new Coroutine { mOwner = aOwner, mRoutine = aRoutine };
            sCoroutines.Add(lCoroutine);
            Advance(lCoroutine);
            return lCoroutine;
        }

        /// <summary>Stops all the owner's coroutines. A coroutine waiting on a stopped one never
        /// resumes, as in Unity.</summary>
        internal static void StopCoroutines(MonoBehaviour aOwner)
        {
            foreach (Coroutine lCoroutine in sCoroutines.ToArray())
            {
                if (ReferenceEquals(lCoroutine.mOwner, aOwner))
                {
                    lCoroutine.mDone = lCoroutine.mStopped = true;
                    sCoroutines.Remove(lCoroutine);
                }
            }
        }

        // A coroutine waiting on another resumes when that one ends (not when it is stopped).
        private static bool Ready(Coroutine aCoroutine)
        {
            // Only a Coroutine holds a routine back; Advance has already turned a yielded
            // IEnumerator into one. Any other yielded value, which Unity might treat as a wait
            // instruction, lets the routine go on next frame.
            return !(aCoroutine.mWait is Coroutine lInner) || lInner.mDone && !lInner.mStopped;
        }

        // Runs the coroutine to its next yield and records what it waits for.
        private static void Advance(Coroutine aCoroutine)
        {
            aCoroutine.mSteppedFrame = Time.sFrameCount;
            bool lMore = false;
            try
            {
                lMore = aCoroutine.mRoutine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (aCoroutine.mDone)
            {
                return;
            }
            if (!lMore)
            {
                aCoroutine.mDone = true;
                sCoroutines.Remove(aCoroutine);
                Coroutine lWaiter = aCoroutine.mWaiter;
                if (lWaiter != null && !lWaiter.mDone && ReferenceEquals(lWaiter.mWait, aCoroutine))
                {
                    Advance(lWaiter);
                }
                return;
            }
            object lWait = aCoroutine.mRoutine.Current;
            if (lWait is IEnumerator lNested)
            {
                lWait = StartCoroutine(aCoroutine.mOwner, lNested);
            }
            aCoroutine.mWait = lWait;
            if (lWait is Coroutine lInner && !lInner.mDone)
            {
                lInner.mWaiter = aCoroutine;
            }
        }

        // ---- Instantiate ----

        /// <summary>A deep copy of the original's object tree, at the root; fields are copied,
        /// references into the tree point at the copies. Returns the copy of aOriginal.</summary>
        internal static Object Clone(Object aOriginal)
        {
            GameObject lSource = aOriginal is Component lComponent ? lComponent.mGameObject : aOriginal as GameObject;
            if (Object.IsNull(lSource))
            {
                Debug.LogError("Instantiate: cannot copy " + aOriginal);
                return null;
            }
            Dictionary<Object, Object> lMap = new Dictionary<Object, Object>();
            GameObject lCopy = CopyTree(lSource, lMap);
            lCopy.name = lSource.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> lPair in lMap)
            {
                if (lPair.Key is Component lFrom && !(lFrom is Transform))
                {
                    CopyFields(lFrom, (Component)lPair.Value, lMap);
                }
            }
            if (!sDeferAwake && lCopy.activeInHierarchy)
            {
                Activate(lCopy);
            }
            return lMap[aOriginal];
        }

        private static GameObject CopyTree(GameObject aSource, Dictionary<Object, Object> aMap)
        {
            GameObject lCopy = new GameObject(aSource.name);
            lCopy.mActiveSelf = aSource.mActiveSelf;
            lCopy.tag = aSource.tag;
            aMap[aSource] = lCopy;
            foreach (Component lComponent in aSource.mComponents)
            {
                if (lComponent is Transform lTransform)
                {
                    lCopy.transform.localPosition = lTransform.localPosition;
                    lCopy.transform.localRotation = lTransform.localRotation;
                    lCopy.transform.localScale = lTransform.localScale;
                    aMap[lTransform] = lCopy.transform;
                }
                else
                {
                    Component lNew = (Component)Activator.CreateInstance(lComponent.GetType(), true);
                    lNew.mGameObject = lCopy;
                    lCopy.mComponents.Add(lNew);
                    aMap[lComponent] = lNew;
                }
            }
            foreach (Transform lChild in aSource.transform.mChildren)
            {
                Transform lChildCopy = CopyTree(lChild.mGameObject, aMap).transform;
                lChildCopy.mParent = lCopy.transform;
                lCopy.transform.mChildren.Add(lChildCopy);
            }
            return lCopy;
        }

        // Every field below Component/Behaviour/MonoBehaviour, except events and [NonSerialized] ones.
        private static void CopyFields(Component aFrom, Component aTo, Dictionary<Object, Object> aMap)
        {
            for (Type t = aFrom.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo lField in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields are copied too, so a clone keeps values that Unity's
                    // Instantiate would not carry over, since Unity copies only public or
                    // [SerializeField] fields. Delegate-typed fields, events included, keep
                    // whatever the copy's constructor gave them.
                    if (!typeof(Delegate).IsAssignableFrom(lField.FieldType) && !lField.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        lField.SetValue(aTo, CopyValue(lField.GetValue(aFrom), aMap));
                    }
                }
            }
            if (aFrom is Behaviour lBehaviour)
            {
                ((Behaviour)aTo).mEnabled = lBehaviour.mEnabled;
            }
        }

        // Objects in the copied tree map to their copies; arrays and lists are copied element-wise.
        private static object CopyValue(object aValue, Dictionary<Object, Object> aMap)
        {
            if (aValue is Object lObject)
            {
                return aMap.TryGetValue(lObject, out Object lCopy) ? lCopy : lObject;
            }
            if (aValue is Array lArray && lArray.Rank == 1)
            {
                Array lNew = (Array)lArray.Clone();
                for (int i = 0; i < lNew.Length; i++)
                {
                    lNew.SetValue(CopyValue(lArray.GetValue(i), aMap), i);
                }
                return lNew;
            }
            if (aValue is IList lList && aValue.GetType().IsGenericType && aValue.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList lNew = (IList)Activator.CreateInstance(aValue.GetType());
                foreach (object lItem in lList)
                {
                    lNew.Add(CopyValue(lItem, aMap));
                }
                return lNew;
            }
            // Any other reference value, such as a dictionary or an instance of a [Serializable]
            // class, is shared between original and copy. Unity would give the copy its own
            // instance of a serializable class and would not copy a dictionary at all.
            return aValue;
        }

        // ---- One line of tab-separated fields, escaped (the PlayerPrefs file, network messages) ----

        internal static string JoinLine(List<string> aFields)
        {
            StringBuilder lLine = new StringBuilder();
            foreach (string lField in aFields)
            {
                if (lLine.Length > 0)
                {
                    lLine.Append('\t');
                }
                lLine.Append(lField.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"));
            }
            return lLine.ToString();
        }

        internal static List<string> SplitLine(string aLine)
        {
            List<string> lFields = new List<string>();
            StringBuilder lField = new StringBuilder();
            for (int i = 0; i <= aLine.Length; i++)
            {
                char c = i < aLine.Length ? aLine[i] : '\t';
                if (c == '\t')
                {
                    lFields.Add(lField.ToString());
                    lField.Clear();
                    continue;
                }
                if (c == '\\' && i + 1 < aLine.Length)
                {
                    c = aLine[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                lField.Append(c);
            }
            return lFields;
        }
    }
}

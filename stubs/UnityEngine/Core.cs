// Stand-in for UnityEngine's object model (the engine is not to be had): Object, GameObject,
// Component, Behaviour, MonoBehaviour and coroutines. The player loop that drives them is Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string mName = "";
        internal bool mDestroyed;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>
        /// Compares references only, so a destroyed object is not Equals(null) here, unlike Unity,
        /// whose Equals treats a destroyed object as equal to null just as == does.
        /// </summary>
        public override bool Equals(object aOther)
        {
            return ReferenceEquals(this, aOther);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal static bool IsNull(Object aObject)
        {
            return ReferenceEquals(aObject, null) || aObject.mDestroyed;
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool lANull = IsNull(a), lBNull = IsNull(b);
            return lANull || lBNull ? lANull && lBNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static T Instantiate<T>(T aOriginal) where T : Object
        {
            return (T)Engine.Clone(aOriginal);
        }

        /// <summary>Every object or component of the type, inactive ones included.</summary>
        public static Object[] FindObjectsOfTypeAll(Type aType)
        {
            return Engine.FindComponents(aType, true).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        public string tag = "Untagged";

        public GameObject(string aName)
        {
            name = aName;
            Transform lTransform = new Transform();
            lTransform.mGameObject = this;
            mComponents.Add(lTransform);
            Engine.Register(this);
        }

        public GameObject(string aName, params Type[] aComponents) : this(aName)
        {
            foreach (Type lType in aComponents)
            {
                AddComponent(lType);
            }
        }

        public Transform transform
        {
            get { return (Transform)mComponents[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.mParent)
                {
                    if (!t.mGameObject.mActiveSelf)
                    {
                        return false;
                    }
                }
                return !mDestroyed;
            }
        }

        public void SetActive(bool aValue)
        {
            if (mActiveSelf == aValue)
            {
                return;
            }
            bool lWasActive = activeInHierarchy;
            mActiveSelf = aValue;
            // Unlike Unity, a change in activity calls no OnEnable or OnDisable here.
            // Engine.ActiveChanged only runs Awake for components not yet awoken, and on
            // deactivation it stops coroutines.
            Engine.ActiveChanged(this, lWasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type aType)
        {
            Component lComponent = (Component)Activator.CreateInstance(aType, true);
            lComponent.mGameObject = this;
            mComponents.Add(lComponent);
            Engine.Added(lComponent);
            return lComponent;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type aType)
        {
            foreach (Component lComponent in mComponents)
            {
                if (aType.IsInstanceOfType(lComponent))
                {
                    return lComponent;
                }
            }
            return null;
        }

        public void SendMessage(string aMethodName)
        {
            Engine.SendMessage(this, aMethodName, null, false, true);
        }

        public void SendMessage(string aMethodName, object aValue)
        {
            Engine.SendMessage(this, aMethodName, aValue, true, true);
        }

        /// <summary>The first active object of that name (or path "a/b").</summary>
        public static GameObject Find(string aName)
        {
            return Engine.Find(aName);
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        internal bool mAwoken, mStarted;

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public Transform transform
        {
            get { return mGameObject == null ? null : mGameObject.transform; }
        }

        // As in Unity, a component's name is its object's name.
        public override string name
        {
            get { return mGameObject == null ? base.name : mGameObject.name; }
            set
            {
                if (mGameObject == null)
                {
                    base.name = value;
                }
                else
                {
                    mGameObject.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return mGameObject == null ? default(T) : mGameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            // Setting this only flips the flag, where Unity would also call OnEnable or OnDisable.
            // A disabled behaviour is skipped for Start, Update and OnGUI in Engine.Frame.
            set { mEnabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator aRoutine)
        {
            return Engine.StartCoroutine(this, aRoutine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }
    }

    /// <summary>A running coroutine; yielding it waits until it ends.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour mOwner;
        internal IEnumerator mRoutine;
        internal object mWait;
        internal Coroutine mWaiter;
        internal bool mDone, mStopped;
        internal int mSteppedFrame = -1;
    }
}

// Stand-in for UnityEngine's Transform (the engine is not to be had): the parent/child tree and
// plain values. A world position is the parent's world position plus the local one (parents'
// rotation and scale do not move their children); rotations compose down the tree.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        /// <summary>
        /// With aWorldPositionStays, only world position and rotation are restored and localScale
        /// is left as it was, unlike Unity, which also adjusts the local scale to keep the world
        /// scale.
        /// </summary>
        public void SetParent(Transform aParent, bool aWorldPositionStays)
        {
            Vector3 lPosition = position;
            Quaternion lRotation = rotation;
            bool lWasActive = gameObject.activeInHierarchy;
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            mParent = aParent;
            if (aParent != null)
            {
                aParent.mChildren.Add(this);
            }
            if (aWorldPositionStays)
            {
                position = lPosition;
                rotation = lRotation;
            }
            Engine.ActiveChanged(gameObject, lWasActive);
        }

        public int childCount
        {
            get { return mChildren.Count; }
        }

        public Transform GetChild(int aIndex)
        {
            return mChildren[aIndex];
        }

        /// <summary>The direct child of that name (inactive too), or a path "a/b" of them.</summary>
        public Transform Find(string aName)
        {
            Transform lCurrent = this;
            foreach (string lPart in aName.Split('/'))
            {
                Transform lNext = null;
                foreach (Transform lChild in lCurrent.mChildren)
                {
                    if (lChild.name == lPart)
                    {
                        lNext = lChild;
                        break;
                    }
                }
                if (lNext == null)
                {
                    return null;
                }
                lCurrent = lNext;
            }
            return lCurrent;
        }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.position + localPosition; }
            set { localPosition = mParent == null ? value : value - mParent.position; }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        /// <summary>
        /// Only a getter in this stub, whereas Unity's eulerAngles can also be set.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        public void Rotate(Vector3 aEulerAngles)
        {
            localRotation = localRotation * Quaternion.Euler(aEulerAngles);
        }
    }
}

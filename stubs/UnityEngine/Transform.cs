// Stand-in for Unity's UnityEngine.Transform and RectTransform: hierarchy, Find by path, sibling order, local and world position/rotation/scale.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the parent/child tree and each object's local position, rotation and scale, and
    /// derives world values by walking up the parents. Scripts and the scene builder use it to look
    /// objects up by path, to order siblings and to place objects.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        internal Vector3 mLocalPosition, mLocalScale = Vector3.one;
        internal Quaternion mLocalRotation = Quaternion.identity;

        internal Transform() { }

        public Transform parent { get => mParent; set => SetParent(value, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == mParent) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            mParent?.mChildren.Remove(this);
            mParent = parent;
            parent?.mChildren.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                mLocalScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            Player.Refresh(mGameObject);
        }

        public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
        public int childCount => mChildren.Count;
        public int GetChildCount() => mChildren.Count;
        public Transform GetChild(int index) => mChildren[index];
        public IEnumerator GetEnumerator() => mChildren.ToArray().GetEnumerator();

        public int GetSiblingIndex() => mParent != null ? mParent.mChildren.IndexOf(this) : Player.Roots().IndexOf(this);
        /// <summary>
        /// A root object is left where it is in this stub, unlike Unity, which reorders the scene's
        /// root objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (mParent == null) return;
            mParent.mChildren.Remove(this);
            mParent.mChildren.Insert(System.Math.Clamp(index, 0, mParent.mChildren.Count), this);
        }

        /// <summary>A direct child by name, or a descendant by a path such as "body/content"; inactive ones too.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.mChildren.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);

        /// <summary>Depth first, self first; only on active objects unless includeInactive.</summary>
        internal T InChildren<T>(bool includeInactive)
        {
            if (includeInactive || mGameObject.activeInHierarchy)
                foreach (Component c in mGameObject.mComponents) if (c is T t) return t;
            foreach (Transform child in mChildren)
            {
                T found = child.InChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }
        internal T[] AllInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !mGameObject.activeInHierarchy) return;
            foreach (Component c in mGameObject.mComponents) if (c is T t) list.Add(t);
            foreach (Transform child in mChildren) child.Collect(list, includeInactive);
        }

        public Vector3 localPosition { get => mLocalPosition; set => mLocalPosition = value; }
        public Quaternion localRotation { get => mLocalRotation; set => mLocalRotation = value; }
        public Vector3 localScale { get => mLocalScale; set => mLocalScale = value; }
        public Vector3 localEulerAngles { get => mLocalRotation.eulerAngles; set => mLocalRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition);
            set => mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation;
            set => mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value;
        }
        public Vector3 lossyScale => mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale);

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = mLocalRotation * Vector3.Scale(mLocalScale, p) + mLocalPosition;
            return mParent == null ? local : mParent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = mParent == null ? p : mParent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(mLocalRotation) * (inParent - mLocalPosition);
            return new Vector3(v.x / mLocalScale.x, v.y / mLocalScale.y, v.z / mLocalScale.z);
        }

        /// <summary>Rotates by Euler angles in degrees about the local axes.</summary>
        public void Rotate(Vector3 eulers) => mLocalRotation = mLocalRotation * Quaternion.Euler(eulers);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        internal void ReplaceWith(Transform t)
        {
            t.mGameObject = mGameObject;
            t.mParent = mParent;
            t.mLocalPosition = mLocalPosition; t.mLocalRotation = mLocalRotation; t.mLocalScale = mLocalScale;
            t.mChildren.AddRange(mChildren);
            foreach (Transform c in mChildren) c.mParent = t;
            if (mParent != null) mParent.mChildren[mParent.mChildren.IndexOf(this)] = t;
            mGameObject.mComponents[mGameObject.mComponents.IndexOf(this)] = t;
            mGameObject.mTransform = t;
            mDestroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 mSizeDelta = new Vector2(100, 100);

        internal RectTransform() { }

        /// <summary>The local x/y, as when both anchors sit at the parent's pivot.</summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(mLocalPosition.x, mLocalPosition.y);
            set => mLocalPosition = new Vector3(value.x, value.y, mLocalPosition.z);
        }
        public Vector2 sizeDelta
        {
            get => mSizeDelta;
            set
            {
                if (mSizeDelta == value) return;
                mSizeDelta = value;
                foreach (Component c in mGameObject.mComponents.ToArray())
                    if (c is UIBehaviour b && !b.mDestroyed) b.DimensionsChanged();
            }
        }
        /// <summary>
        /// Built from sizeDelta and pivot alone, so it matches Unity only while both anchors
        /// coincide; with stretched anchors Unity also adds the span between them in the parent.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * mSizeDelta.x, -pivot.y * mSizeDelta.y, mSizeDelta.x, mSizeDelta.y);
    }
}

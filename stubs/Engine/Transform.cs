// Stand-in for UnityEngine.Transform and RectTransform: place in the hierarchy, position, rotation, scale.
// Positions add up along the parents; parent rotation and scale are not applied to children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentPart;
        internal readonly List<Transform> children = new List<Transform>();

        private Vector3 localPositionValue = Vector3.zero;
        private Quaternion localRotationValue = Quaternion.identity;
        private Vector3 localScaleValue = Vector3.one;

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 position
        {
            get { return parentPart == null ? localPosition : parentPart.position + localPosition; }
            set { localPosition = parentPart == null ? value : value - parentPart.position; }
        }

        public Quaternion rotation
        {
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Transform parent
        {
            get { return parentPart; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// Making an object the child of itself or of one of its own descendants is not refused
        /// here, unlike Unity, which rejects such a parent with an error.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentPart)
                return;
            Vector3 world = position;
            List<GameObject> wasActive = Engine.ActiveTree(owner);
            if (parentPart != null)
                parentPart.children.Remove(this);
            parentPart = parent;
            if (parent != null)
                parent.children.Add(this);
            if (worldPositionStays)
                position = world;
            Engine.ApplyActivation(owner, wasActive);
        }

        internal void TakeOver(Transform old)
        {
            parentPart = old.parentPart;
            if (parentPart != null)
                parentPart.children[parentPart.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform child in children)
                child.parentPart = this;
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
        }
    }

    public sealed class RectTransform : Transform
    {
        private Vector2 sizeDeltaValue = Vector2.zero;

        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }
    }
}

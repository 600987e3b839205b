// Stand-in for Unity's Transform and RectTransform: a plain hierarchy where world position =
// parent's world position + parent's world scale times local position (rotation kept, not applied).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [System.NonSerialized] internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }
        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 offset = value - parent.position, scale = parent.lossyScale;
                localPosition = new Vector3(Divide(offset.x, scale.x), Divide(offset.y, scale.y), Divide(offset.z, scale.z));
            }
        }

        private static float Divide(float a, float b) => b == 0 ? 0 : a / b;

        public void Rotate(Vector3 axis, float angle)
        {
            // Angles add up unwrapped, so rotating 400 degrees reads 400, where Unity reads 40.
            localEulerAngles += axis * angle;
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (parent != null)
                parent.children.Remove(this);
            else
                Engine.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            else if (gameObject.inScene)
                Engine.roots.Add(gameObject);
            // Only position is kept; Unity also keeps world rotation and scale.
            if (worldPositionStays)
                position = world;
            Engine.ActivationChanged(gameObject, was);
        }

        public void SetAsLastSibling()
        {
            var siblings = parent != null ? parent.children : null;
            if (siblings == null && Engine.roots.Remove(gameObject))
                Engine.roots.Add(gameObject);
            else if (siblings != null && siblings.Remove(this))
                siblings.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// This is always centered, with sizeDelta as the whole size, as in Unity only with
        /// centered pivot and anchors at one point.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}

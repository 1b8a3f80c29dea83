// Stand-in for the game engine (UnityEngine): Transform (local values composed up the parents, world values
// readable and writable, children in order) and RectTransform (size for UI objects).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Vector3 localPos = Vector3.zero;
        [NonSerialized] Quaternion localRot = Quaternion.identity;
        [NonSerialized] Vector3 localScl = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) { throw new UnityException("Transform child out of bounds"); }
            return children[index];
        }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale { get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
            return parentT == null ? p : parentT.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentT == null ? point : parentT.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(localRot) * (p - localPos), localScl);
        }

        internal static Vector3 Divide(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        /// <summary>worldPositionStays keeps world position, rotation and scale; otherwise the local values are kept.</summary>
        public void SetParent(Transform parent, bool worldPositionStays) { Engine.Reparent(this, parent, worldPositionStays); }

        /// <summary>Rotates about an axis in local space.</summary>
        public void Rotate(Vector3 axis, float angle) { localRot = localRot * Quaternion.AngleAxis(angle, axis); }

        /// <summary>Rotates about a world axis through a world point.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        internal void CopyLocal(Transform from)
        {
            localPos = from.localPos;
            localRot = from.localRot;
            localScl = from.localScl;
            if (this is RectTransform r && from is RectTransform f) { r.sizeDelta = f.sizeDelta; r.pivot = f.pivot; }
        }

        /// <summary>Moves this transform under newParent (null: a root) with no other effect.</summary>
        internal void Attach(Transform newParent)
        {
            GameObject oldRoot = Root().go;
            if (parentT == null) { Engine.roots.Remove(go); } else { parentT.children.Remove(this); }
            parentT = newParent;
            if (newParent == null)
            {
                Engine.roots.Add(go);
                go.keepOnLoad = oldRoot.keepOnLoad;
                go.asset = false;
            }
            else { newParent.children.Add(this); }
        }

        internal Transform Root()
        {
            Transform t = this;
            while (t.parentT != null) { t = t.parentT; }
            return t;
        }
    }

    /// <summary>The transform of a UI object: its size is sizeDelta; rect is centred on the pivot.</summary>
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        internal RectTransform() { }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            // This stub returns the local position's x and y. Unity measures anchoredPosition from
            // the anchor reference point, so the two agree only when the anchors meet at the
            // parent's pivot.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// The size here is always sizeDelta, while in Unity sizeDelta equals the rect's size only
        /// when the anchors meet at one point. For example, size 100 by 100 with pivot 0.5, 0.5
        /// gives a rect from (-50, -50).
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // Writes the size straight into sizeDelta. Unity first takes the current anchor spread
            // into account, so the two match only when the anchors meet.
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }

    [Serializable]
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 size { get { return new Vector2(width, height); } }
    }
}

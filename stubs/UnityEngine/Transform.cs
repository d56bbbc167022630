// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local and world values, UI rects).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionField;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;

        internal Transform()
        {
        }

        // Overridden by RectTransform (anchored layout) and by the root canvas (driven values).
        internal virtual Vector3 GetLocalPosition()
        {
            return localPositionField;
        }

        internal virtual void SetLocalPosition(Vector3 value)
        {
            localPositionField = value;
        }

        internal virtual Quaternion GetLocalRotation()
        {
            return localRotationField;
        }

        internal virtual Vector3 GetLocalScale()
        {
            return localScaleField;
        }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        public Quaternion localRotation
        {
            get { return GetLocalRotation(); }
            set { localRotationField = value; }
        }

        public Vector3 localScale
        {
            get { return GetLocalScale(); }
            set { localScaleField = value; }
        }

        public Vector3 position
        {
            get { return parentField == null ? GetLocalPosition() : parentField.TransformPoint(GetLocalPosition()); }
            set { SetLocalPosition(parentField == null ? value : parentField.InverseTransformPoint(value)); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? GetLocalRotation() : parentField.rotation * GetLocalRotation(); }
            set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentField == null ? GetLocalScale() : Vector3.Scale(parentField.lossyScale, GetLocalScale()); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = point;
            for (Transform t = this; t != null; t = t.parentField)
            {
                p = t.GetLocalPosition() + t.GetLocalRotation() * Vector3.Scale(t.GetLocalScale(), p);
            }
            return p;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentField == null ? point : parentField.InverseTransformPoint(point);
            p = Quaternion.Inverse(GetLocalRotation()) * (p - GetLocalPosition());
            return DivideScale(p, GetLocalScale());
        }

        private static Vector3 DivideScale(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p != null && p.destroyed)
            {
                p = null;
            }
            for (Transform t = p; t != null; t = t.parentField)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot set the parent of " + name + " to one of its own children.");
                    return;
                }
            }
            if (p == parentField)
            {
                return;
            }
            bool wasActive = go.activeInHierarchy;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            if (parentField != null)
            {
                parentField.children.Remove(this);
            }
            parentField = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                localRotationField = p == null ? worldRot : Quaternion.Inverse(p.rotation) * worldRot;
                localScaleField = p == null ? worldScale : DivideScale(worldScale, p.lossyScale);
                position = worldPos;
            }
            bool isActive = go.activeInHierarchy;
            if (wasActive != isActive)
            {
                EngineLoop.PropagateActivation(go, isActive);
            }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index];
        }

        /// <summary>
        /// A direct child by name, or a path of names separated by '/'.
        /// </summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform found = null;
                foreach (Transform child in t.children)
                {
                    if (child.name == part)
                    {
                        found = child;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform is left where it is, whereas Unity's SetSiblingIndex reorders root
            // objects within their scene.
            if (parentField == null)
            {
                return;
            }
            List<Transform> list = parentField.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }
    }

    /// <summary>
    /// A UI transform. anchoredPosition is kept; localPosition is derived from it, the anchors, the
    /// pivot and the parent's rect, as Unity's layout does. A root Canvas (not world space) drives
    /// its RectTransform to fill the screen.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        private Vector2 _anchoredPosition;
        private Vector2 _sizeDelta = new Vector2(100, 100);
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        internal Canvas drivingCanvas;

        internal RectTransform()
        {
        }

        private bool IsDriven
        {
            get { return drivingCanvas != null && !drivingCanvas.destroyed && parentField == null && drivingCanvas.renderMode != RenderMode.WorldSpace; }
        }

        private Vector2 AnchorReference()
        {
            RectTransform p = parentField as RectTransform;
            if (p == null)
            {
                return Vector2.zero;
            }
            Rect pr = p.rect;
            return new Vector2(pr.x + pr.width * Mathf.LerpUnclamped(_anchorMin.x, _anchorMax.x, _pivot.x),
                pr.y + pr.height * Mathf.LerpUnclamped(_anchorMin.y, _anchorMax.y, _pivot.y));
        }

        internal override Vector3 GetLocalPosition()
        {
            if (IsDriven)
            {
                return drivingCanvas.DrivenPosition();
            }
            Vector2 reference = AnchorReference();
            return new Vector3(reference.x + _anchoredPosition.x, reference.y + _anchoredPosition.y, localPositionField.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            if (IsDriven)
            {
                return;
            }
            Vector2 reference = AnchorReference();
            _anchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
            localPositionField = value;
        }

        internal override Quaternion GetLocalRotation()
        {
            return IsDriven ? drivingCanvas.DrivenRotation() : localRotationField;
        }

        internal override Vector3 GetLocalScale()
        {
            return IsDriven ? drivingCanvas.DrivenScale() : localScaleField;
        }

        public Vector2 anchoredPosition
        {
            get { return IsDriven ? (Vector2)drivingCanvas.DrivenPosition() : _anchoredPosition; }
            set { _anchoredPosition = value; }
        }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchoredPosition.x, anchoredPosition.y, localPositionField.z); }
            set
            {
                _anchoredPosition = value;
                localPositionField.z = value.z;
            }
        }

        public Vector2 sizeDelta
        {
            get { return IsDriven ? drivingCanvas.DrivenSize() : _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { _anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { _anchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        /// <summary>
        /// The rect in local space: size from sizeDelta plus the anchors' share of the parent rect.
        /// </summary>
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (!IsDriven && parentField is RectTransform p)
                {
                    Rect pr = p.rect;
                    size.x += pr.width * (_anchorMax.x - _anchorMin.x);
                    size.y += pr.height * (_anchorMax.y - _anchorMin.y);
                }
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }
    }
}

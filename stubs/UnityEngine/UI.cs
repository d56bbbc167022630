// Stand-in for the Unity engine: UnityEvent, the pointer events and the UI components (as values).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Runtime listeners only; Invoke calls a snapshot, so listeners may change the list.
    /// </summary>
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        internal Delegate[] Snapshot()
        {
            return listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        private Material _material;
        private Color _color = Color.white;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// This graphic's material (made on first use; UI material queue 3000).
        /// </summary>
        public virtual Material material
        {
            get
            {
                if (_material == null)
                {
                    // A graphic with no material builds its own here, with a null shader, and
                    // keeps it, unlike Unity, whose getter returns the shared default canvas
                    // material without storing it.
                    _material = new Material((Shader)null) { name = "Default UI Material", renderQueue = 3000 };
                }
                return _material;
            }
            set { _material = value; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent
        {
        }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }
    }

    /// <summary>
    /// Dragging moves content by the touch's deltaPosition, clamped to the viewport, no elasticity
    /// or inertia; onValueChanged is raised with normalizedPosition whenever the content has moved,
    /// checked in LateUpdate as Unity does, and at once when dragging.
    /// </summary>
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2,
        }

        [Serializable]
        public class ScrollRectEvent : UnityEngine.Events.UnityEvent<Vector2>
        {
        }

        [NonSerialized]
        private Vector2 _lastContentPosition;
        [NonSerialized]
        private bool _hasLast;

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public Vector2 velocity;
        private ScrollRectEvent _onValueChanged = new ScrollRectEvent();

        public ScrollRectEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        private RectTransform ViewRect
        {
            get { return viewport != null ? viewport : transform as RectTransform; }
        }

        /// <summary>
        /// Content rect in the view's local space (content is expected under the view, unrotated).
        /// </summary>
        private Rect ContentInView()
        {
            Rect r = content.rect;
            Vector3 min = ViewRect.InverseTransformPoint(content.TransformPoint(new Vector3(r.xMin, r.yMin, 0)));
            Vector3 max = ViewRect.InverseTransformPoint(content.TransformPoint(new Vector3(r.xMax, r.yMax, 0)));
            return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
        }

        private float Normalized(int axis)
        {
            if (content == null)
            {
                return 0f;
            }
            Rect view = ViewRect.rect;
            Rect c = ContentInView();
            float viewMin = axis == 0 ? view.xMin : view.yMin;
            float contentMin = axis == 0 ? c.xMin : c.yMin;
            float range = (axis == 0 ? c.width - view.width : c.height - view.height);
            if (range <= 0)
            {
                return viewMin > contentMin ? 1f : 0f;
            }
            return (viewMin - contentMin) / range;
        }

        public float horizontalNormalizedPosition
        {
            get { return Normalized(0); }
        }

        public float verticalNormalizedPosition
        {
            get { return Normalized(1); }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
        }

        /// <summary>
        /// Content moves on every OnDrag call, with no OnBeginDrag step and no button check, unlike
        /// Unity, whose ScrollRect drags only after OnBeginDrag and only with the left button.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null || !IsActive())
            {
                return;
            }
            Vector2 from;
            Vector2 to;
            Vector2 delta = Input.touchCount > 0 ? Input.GetTouch(0).deltaPosition : Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect, eventData.position - delta, null, out from);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect, eventData.position, null, out to);
            Vector2 move = to - from;
            if (!horizontal)
            {
                move.x = 0;
            }
            if (!vertical)
            {
                move.y = 0;
            }
            content.anchoredPosition += move;
            if (movementType != MovementType.Unrestricted)
            {
                Clamp();
            }
            RaiseIfMoved();
        }

        private void Clamp()
        {
            Rect view = ViewRect.rect;
            Rect c = ContentInView();
            Vector2 offset = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float viewMin = axis == 0 ? view.xMin : view.yMin;
                float viewMax = axis == 0 ? view.xMax : view.yMax;
                float cMin = axis == 0 ? c.xMin : c.yMin;
                float cMax = axis == 0 ? c.xMax : c.yMax;
                float size = cMax - cMin;
                if (size < viewMax - viewMin)
                {
                    // Smaller content stays where its pivot puts it against the view's top/left.
                    offset[axis] = axis == 0 ? viewMin - cMin : viewMax - cMax;
                }
                else if (cMin > viewMin)
                {
                    offset[axis] = viewMin - cMin;
                }
                else if (cMax < viewMax)
                {
                    offset[axis] = viewMax - cMax;
                }
            }
            content.anchoredPosition += offset;
        }

        private void RaiseIfMoved()
        {
            if (content == null)
            {
                return;
            }
            Vector2 now = content.anchoredPosition;
            if (!_hasLast || now != _lastContentPosition)
            {
                _hasLast = true;
                _lastContentPosition = now;
                _onValueChanged.Invoke(normalizedPosition);
            }
        }

        protected virtual void LateUpdate()
        {
            if (content == null)
            {
                return;
            }
            if (!_hasLast)
            {
                _hasLast = true;
                _lastContentPosition = content.anchoredPosition;
                return;
            }
            RaiseIfMoved();
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1,
            ConstantPhysicalSize = 2,
        }

        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
        public float scaleFactor = 1f;
        public float dynamicPixelsPerUnit = 1f;

        internal float ComputeScaleFactor()
        {
            // ConstantPhysicalSize returns scaleFactor here, unlike Unity, which scales by
            // Screen.dpi. ScaleWithScreenSize always blends width and height as in Unity's
            // MatchWidthOrHeight mode, with no Expand or Shrink.
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize || referenceResolution.x <= 0 || referenceResolution.y <= 0)
            {
                return scaleFactor;
            }
            float w = Screen.width / referenceResolution.x;
            float h = Screen.height / referenceResolution.y;
            float log = Mathf.Lerp(Mathf.Log(w, 2), Mathf.Log(h, 2), matchWidthOrHeight);
            return Mathf.Pow(2, log);
        }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// The world point where the ray through screenPoint (from the orthographic cam; straight on
        /// when cam is null, i.e. an overlay canvas in pixels) meets rect's plane.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector3 planePoint = rect.position;
            Vector3 normal = rect.rotation * Vector3.back;
            Vector3 origin;
            Vector3 direction;
            if (cam == null)
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, planePoint.z - 1000f);
                direction = Vector3.forward;
            }
            else
            {
                origin = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
                direction = cam.transform.forward;
            }
            float denominator = Vector3.Dot(direction, normal);
            if (Mathf.Abs(denominator) < 1e-6f)
            {
                worldPoint = Vector3.zero;
                return false;
            }
            float distance = Vector3.Dot(planePoint - origin, normal) / denominator;
            worldPoint = origin + direction * distance;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
            {
                localPoint = Vector2.zero;
                return false;
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}

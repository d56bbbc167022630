// Stand-in for the Unity engine: Camera, Canvas, renderers, materials, textures, sprites, animation
// and audio, all kept as values (nothing is drawn or heard).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Screen/world conversion for an orthographic camera looking along its transform's forward
    /// (+z unrotated): half height orthographicSize; aspect = Screen.width / height.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> Cameras = new List<Camera>();
        private float _aspect = -1;

        public bool orthographic;
        public float orthographicSize = 5f;
        public int cullingMask = -1;

        public float aspect
        {
            get { return _aspect > 0 ? _aspect : (float)Screen.width / Screen.height; }
            set { _aspect = value; }
        }

        /// <summary>
        /// Half the view size in world units.
        /// </summary>
        private Vector2 HalfExtent()
        {
            float halfHeight = orthographicSize;
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        /// <summary>
        /// The orthographic flag is not read here or in WorldToViewportPoint, so every camera maps
        /// as orthographic; Unity projects through the field of view when orthographic is false.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtent();
            Vector3 local = new Vector3((position.x * 2 - 1) * half.x, (position.y * 2 - 1) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtent();
            return new Vector3(half.x == 0 ? 0.5f : local.x / half.x * 0.5f + 0.5f, half.y == 0 ? 0.5f : local.y / half.y * 0.5f + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        internal override void OnAttached()
        {
            Cameras.Add(this);
        }

        internal override void OnDetached()
        {
            Cameras.Remove(this);
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    /// <summary>
    /// A root canvas that is not world space drives its RectTransform: the size of the screen
    /// divided by the scale factor; overlay at the screen centre in pixels, camera mode in front of
    /// its worldCamera at Unity's default plane distance (100), scaled so the canvas fills the view.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        /// <summary>
        /// Fixed at 100 and not exposed, unlike Unity's Canvas, whose planeDistance can be set.
        /// </summary>
        private const float PlaneDistance = 100f;
        private float _scaleFactor = 1f;

        public RenderMode renderMode;
        public Camera worldCamera;

        public float scaleFactor
        {
            get
            {
                UI.CanvasScaler scaler = go == null ? null : go.GetComponent<UI.CanvasScaler>();
                return scaler != null && scaler.enabled ? scaler.ComputeScaleFactor() : _scaleFactor;
            }
            set { _scaleFactor = value; }
        }

        private bool UsesCamera
        {
            get { return renderMode == RenderMode.ScreenSpaceCamera && worldCamera != null; }
        }

        internal Vector2 DrivenSize()
        {
            float s = scaleFactor;
            return new Vector2(Screen.width / s, Screen.height / s);
        }

        internal Vector3 DrivenPosition()
        {
            if (UsesCamera)
            {
                Transform cam = worldCamera.transform;
                return cam.position + cam.forward * PlaneDistance;
            }
            return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }

        internal Quaternion DrivenRotation()
        {
            return UsesCamera ? worldCamera.transform.rotation : Quaternion.identity;
        }

        internal Vector3 DrivenScale()
        {
            float s = scaleFactor;
            if (UsesCamera)
            {
                s *= 2f * worldCamera.orthographicSize / Screen.height;
            }
            return new Vector3(s, s, s);
        }

        internal override void OnAttached()
        {
            if (go.transform is RectTransform rt)
            {
                rt.drivingCanvas = this;
            }
        }

        internal override void OnDetached()
        {
            if (go != null && go.transform is RectTransform rt && rt.drivingCanvas == this)
            {
                rt.drivingCanvas = null;
            }
        }
    }

    public class Renderer : Component
    {
        [NonSerialized]
        private Material _instance;
        public Material sharedMaterial;

        /// <summary>
        /// This renderer's own copy of sharedMaterial, made on first access as Unity does.
        /// </summary>
        public Material material
        {
            get
            {
                if (_instance == null)
                {
                    _instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                    _instance.name = (sharedMaterial != null ? sharedMaterial.name : "Default-Material") + " (Instance)";
                    sharedMaterial = _instance;
                }
                return _instance;
            }
            set
            {
                _instance = value;
                sharedMaterial = value;
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];
        public bool useWorldSpace = true;

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= _positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= _positions.Length)
            {
                Debug.LogError("LineRenderer.GetPosition index out of bounds!");
                return Vector3.zero;
            }
            return _positions[index];
        }
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Shader shader;
        public int renderQueue = 2000;
        public Color color = Color.white;
        public Texture mainTexture;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            color = source.color;
            mainTexture = source.mainTexture;
            name = source.name;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>
    /// Only width and height are kept; unlike Unity's Texture2D there is no pixel data to read or
    /// write.
    /// </summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture
    {
        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }

    public sealed class Sprite : Object
    {
    }

    /// <summary>
    /// Records the state played and the parameters set (there is no state machine to run).
    /// </summary>
    public sealed class Animator : Behaviour
    {
        [NonSerialized]
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        [NonSerialized]
        private readonly Dictionary<int, string> _states = new Dictionary<int, string>();

        /// <summary>
        /// normalizedTime is ignored and a negative layer is stored as layer 0; Unity starts the
        /// state at that normalized time and, for layer -1, plays on the first layer holding the
        /// state.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            _states[Math.Max(0, layer)] = stateName;
        }

        public void SetInteger(string name, int value)
        {
            _parameters[name] = value;
        }
    }

    public sealed class AnimationClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Plays for its clip's length in game time (a missing or blank clip ends at once).
    /// </summary>
    public sealed class Animation : Behaviour
    {
        [NonSerialized]
        private float _endTime = float.NegativeInfinity;

        public AnimationClip clip;

        public bool isPlaying
        {
            get { return Time.time < _endTime; }
        }

        public bool Play()
        {
            _endTime = Time.time + (clip != null ? clip.length : 0f);
            // Always true, even with no clip, whereas Unity's Animation.Play returns false when
            // there is no clip to play.
            return true;
        }
    }

    /// <summary>
    /// A blank clip; length is 1 second unless set.
    /// </summary>
    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    /// <summary>
    /// Keeps the play state: a looping source plays until stopped, another for its clip's length
    /// in unscaled time.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        [NonSerialized]
        private bool _playing;
        [NonSerialized]
        private float _startTime;
        [NonSerialized]
        private float _length;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public bool isPlaying
        {
            get { return _playing && (loop || Time.unscaledTime < _startTime + _length); }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            _playing = true;
            _startTime = Time.unscaledTime;
            _length = clip.length;
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}

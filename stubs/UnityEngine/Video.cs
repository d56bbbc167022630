// Stand-in for the Unity engine: UnityEngine.Video (VideoPlayer kept as values, nothing decoded).
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1,
    }

    public enum VideoRenderMode
    {
        CameraFarPlane = 0,
        CameraNearPlane = 1,
        RenderTexture = 2,
        MaterialOverride = 3,
        APIOnly = 4,
    }

    public enum VideoAspectRatio
    {
        NoScaling = 0,
        FitVertically = 1,
        FitHorizontally = 2,
        FitInside = 3,
        FitOutside = 4,
        Stretch = 5,
    }

    /// <summary>
    /// A blank clip.
    /// </summary>
    public sealed class VideoClip : Object
    {
    }

    /// <summary>
    /// Prepare completes on the next frame (prepareCompleted); Play prepares first when needed.
    /// Nothing is decoded, so playing has no end.
    /// </summary>
    public sealed class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        [System.NonSerialized]
        private bool _preparing;
        [System.NonSerialized]
        private bool _prepared;

        public event EventHandler prepareCompleted;

        public VideoClip clip;
        public string url = "";
        public VideoSource source;
        public VideoRenderMode renderMode;
        public RenderTexture targetTexture;
        public bool isLooping;
        public VideoAspectRatio aspectRatio = VideoAspectRatio.FitHorizontally;

        public void Prepare()
        {
            if (!_prepared)
            {
                _preparing = true;
            }
        }

        public void Play()
        {
            if (!_prepared)
            {
                _preparing = true;
            }
        }

        public void Stop()
        {
            _prepared = false;
            _preparing = false;
        }

        private void OnDisable()
        {
            Stop();
        }

        private void Update()
        {
            if (_preparing)
            {
                _preparing = false;
                _prepared = true;
                prepareCompleted?.Invoke(this);
            }
        }
    }
}

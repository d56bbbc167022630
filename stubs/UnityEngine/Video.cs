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
    /// A blank clip; length in seconds is 0 (unknown) unless set.
    /// </summary>
    public sealed class VideoClip : Object
    {
        public double length { get; set; }
    }

    /// <summary>
    /// Prepare completes on the next frame (prepareCompleted); Play prepares first when needed.
    /// A clip with a length ends after it (loopPointReached; again each loop when looping); a URL
    /// or blank clip plays until stopped.
    /// </summary>
    public sealed class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        [System.NonSerialized]
        private bool _preparing;
        [System.NonSerialized]
        private bool _prepared;
        [System.NonSerialized]
        private bool _playing;
        [System.NonSerialized]
        private double _time;

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;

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
            _playing = true;
            if (!_prepared)
            {
                _preparing = true;
            }
        }

        public void Stop()
        {
            _playing = false;
            _prepared = false;
            _preparing = false;
            _time = 0;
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
                return;
            }
            if (!_playing)
            {
                return;
            }
            _time += Time.deltaTime;
            double length = source == VideoSource.VideoClip && clip != null ? clip.length : 0;
            if (length > 0 && _time >= length)
            {
                loopPointReached?.Invoke(this);
                if (isLooping)
                {
                    _time -= length;
                }
                else
                {
                    _playing = false;
                    _time = 0;
                }
            }
        }
    }
}

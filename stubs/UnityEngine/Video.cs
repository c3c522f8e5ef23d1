// Plain stand-in for UnityEngine.Video (part of the engine this project's scripts run in): nothing is decoded or shown; a played video runs its clip's length on the unscaled game clock (like the engine, it ignores timeScale) and then reports its end.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length;
        public double frameRate = 30.0;

        public ulong frameCount => (ulong)System.Math.Round(length * frameRate);
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;
        public event EventHandler started;

        private bool _playing;
        private bool _paused;
        private bool _prepared;
        private bool _finished;
        private double _elapsedBeforeStart;
        private float _startedAt;

        public VideoClip clip;
        public string url = "";
        public bool playOnAwake = true;
        public bool isLooping;
        public float playbackSpeed = 1f;
        public float targetCameraAlpha = 1f;

        private AudioSource _audioTarget;

        public double length => clip != null ? clip.length : 0.0;
        public ulong frameCount => clip != null ? clip.frameCount : 0;
        public float frameRate => clip != null ? (float)clip.frameRate : 0f;

        public bool isPrepared
        {
            get
            {
                Advance();
                return _prepared;
            }
        }

        public bool isPlaying
        {
            get
            {
                Advance();
                return _playing && !_paused;
            }
        }

        public bool isPaused => _paused;

        public double time
        {
            get
            {
                Advance();
                return Elapsed;
            }
            set
            {
                _elapsedBeforeStart = value;
                _startedAt = Time.unscaledTime;
            }
        }

        // -1 before playback; the last frame (== frameCount) once the clip has run out.
        public long frame
        {
            get
            {
                Advance();
                if (!_playing && !_paused && !_finished)
                {
                    return -1;
                }
                return (long)System.Math.Min(System.Math.Floor(Elapsed * frameRate), frameCount);
            }
        }

        private double Elapsed => _playing && !_paused ? _elapsedBeforeStart + (Time.unscaledTime - _startedAt) * playbackSpeed : _elapsedBeforeStart;

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
            _audioTarget = source;
        }

        public void Prepare()
        {
            if (!_prepared)
            {
                _prepared = true;
                if (prepareCompleted != null)
                {
                    prepareCompleted(this);
                }
            }
        }

        public void Play()
        {
            Prepare();
            if (_paused)
            {
                _paused = false;
                _startedAt = Time.unscaledTime;
                return;
            }
            if (!_playing)
            {
                _playing = true;
                _finished = false;
                _elapsedBeforeStart = 0.0;
                _startedAt = Time.unscaledTime;
                if (started != null)
                {
                    started(this);
                }
            }
        }

        public void Pause()
        {
            if (_playing && !_paused)
            {
                _elapsedBeforeStart = Elapsed;
                _paused = true;
            }
        }

        public void Stop()
        {
            _finished = false;
            _playing = false;
            _paused = false;
            _prepared = false;
            _elapsedBeforeStart = 0.0;
        }

        // Ends (or loops) the video once its clip length has passed, raising loopPointReached.
        private void Advance()
        {
            if (!_playing || _paused)
            {
                return;
            }
            double elapsed = Elapsed;
            if (elapsed < length)
            {
                return;
            }
            if (isLooping && length > 0.0)
            {
                _elapsedBeforeStart = elapsed % length;
                _startedAt = Time.unscaledTime;
            }
            else
            {
                _elapsedBeforeStart = length;
                _playing = false;
                _finished = true;
            }
            if (loopPointReached != null)
            {
                loopPointReached(this);
            }
        }

        // Engine messages (sent by the frame loop like to any behaviour).
        private void OnEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
        }

        private void Update()
        {
            Advance();
        }
    }
}

// Plain stand-in for UnityEngine's AudioSource, AudioClip and AudioListener (part of the engine this project's scripts run in): no sound; a played source counts as playing for its clip's length on the unscaled game clock (audio ignores timeScale, like the engine).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        private bool _started;
        private bool _paused;
        private float _startTime;
        private float _pausedAt;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;

        // Playing from Play until Stop, or until the clip's length (scaled by pitch) has passed on the unscaled clock.
        public bool isPlaying
        {
            get
            {
                if (!_started || _paused)
                {
                    return false;
                }
                if (loop || clip == null)
                {
                    return _started;
                }
                return Elapsed < clip.length;
            }
        }

        private float Elapsed => (Time.unscaledTime - _startTime) * Mathf.Abs(pitch);

        public float time
        {
            get
            {
                if (!_started || clip == null)
                {
                    return 0f;
                }
                float elapsed = _paused ? _pausedAt : Elapsed;
                return loop && clip.length > 0f ? elapsed % clip.length : Mathf.Min(elapsed, clip.length);
            }
            set
            {
                _startTime = Time.unscaledTime - value / Mathf.Max(Mathf.Abs(pitch), 0.0001f);
                _pausedAt = value;
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            _started = true;
            _paused = false;
            _startTime = Time.unscaledTime + delay;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
        }

        public void Pause()
        {
            if (_started && !_paused)
            {
                _pausedAt = Elapsed;
                _paused = true;
            }
        }

        public void UnPause()
        {
            if (_paused)
            {
                _paused = false;
                _startTime = Time.unscaledTime - _pausedAt / Mathf.Max(Mathf.Abs(pitch), 0.0001f);
            }
        }

        public void Stop()
        {
            _started = false;
            _paused = false;
        }

        // Engine messages (sent by the frame loop like to any behaviour): play on enable, stop on disable.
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
    }
}

// Imported by project files; nothing from it is used.
namespace UnityEngine.Audio
{
}

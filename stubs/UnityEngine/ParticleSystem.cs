// Plain stand-in for UnityEngine's ParticleSystem and its modules (part of the engine this project's scripts run in): settings kept as data (module structs write back to their system), play state and emitted particles tracked over game time, moving at their velocity; particles that come into a collider of the trigger module are reported to the object's scripts (OnParticleTrigger, enter events); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemTriggerEventType
    {
        Inside,
        Outside,
        Enter,
        Exit
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    public enum ParticleSystemCurveMode
    {
        Constant,
        Curve,
        TwoCurves,
        TwoConstants
    }

    public enum ParticleSystemGradientMode
    {
        Color,
        Gradient,
        TwoColors,
        TwoGradients,
        RandomColor
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection;
        public Vector3 normal;
        public Vector3 velocity;
        public Component colliderComponent;
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin;
            public float constantMax;
            public float curveMultiplier;

            public MinMaxCurve(float constant)
            {
                mode = ParticleSystemCurveMode.Constant;
                constantMin = constant;
                constantMax = constant;
                curveMultiplier = 1f;
            }

            public MinMaxCurve(float min, float max)
            {
                mode = ParticleSystemCurveMode.TwoConstants;
                constantMin = min;
                constantMax = max;
                curveMultiplier = 1f;
            }

            public float constant
            {
                get { return constantMax; }
                set { constantMin = value; constantMax = value; }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin;
            public Color colorMax;

            public MinMaxGradient(Color color)
            {
                mode = ParticleSystemGradientMode.Color;
                colorMin = color;
                colorMax = color;
            }

            public MinMaxGradient(Color min, Color max)
            {
                mode = ParticleSystemGradientMode.TwoColors;
                colorMin = min;
                colorMax = max;
            }

            public Color color
            {
                get { return colorMax; }
                set { colorMin = value; colorMax = value; }
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float remainingLifetime;
            public float startLifetime;
            public float startSize;
            public Color32 startColor;
            internal bool m_InTrigger;
        }

        // All module settings live in one value on the system, so module structs write back and clones get their own copy.
        private struct Settings
        {
            public Settings()
            {
            }

            public float duration = 5f;
            public bool loop = true;
            public bool playOnAwake = true;
            public MinMaxCurve startLifetime = 5f;
            public MinMaxCurve startSpeed = 5f;
            public MinMaxCurve startSize = 1f;
            public MinMaxGradient startColor = Color.white;
            public float simulationSpeed = 1f;
            public int maxParticles = 1000;
            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = 10f;
            public bool shapeEnabled = true;
            public float radius = 1f;
            public bool trailsEnabled;
            public MinMaxCurve trailsLifetime = 1f;
            public bool colorOverLifetimeEnabled;
            public MinMaxGradient colorOverLifetime = Color.white;
            public bool triggerEnabled;
        }

        public struct MainModule
        {
            private readonly ParticleSystem ps;

            internal MainModule(ParticleSystem system)
            {
                ps = system;
            }

            public float duration { get { return ps._settings.duration; } set { ps._settings.duration = value; } }
            public bool loop { get { return ps._settings.loop; } set { ps._settings.loop = value; } }
            public bool playOnAwake { get { return ps._settings.playOnAwake; } set { ps._settings.playOnAwake = value; } }
            public MinMaxCurve startLifetime { get { return ps._settings.startLifetime; } set { ps._settings.startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return ps._settings.startSpeed; } set { ps._settings.startSpeed = value; } }
            public MinMaxCurve startSize { get { return ps._settings.startSize; } set { ps._settings.startSize = value; } }
            public MinMaxGradient startColor { get { return ps._settings.startColor; } set { ps._settings.startColor = value; } }
            public float simulationSpeed { get { return ps._settings.simulationSpeed; } set { ps._settings.simulationSpeed = value; } }
            public int maxParticles { get { return ps._settings.maxParticles; } set { ps._settings.maxParticles = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem ps;

            internal EmissionModule(ParticleSystem system)
            {
                ps = system;
            }

            public bool enabled { get { return ps._settings.emissionEnabled; } set { ps._settings.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps._settings.rateOverTime; } set { ps._settings.rateOverTime = value; } }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem ps;

            internal ShapeModule(ParticleSystem system)
            {
                ps = system;
            }

            public bool enabled { get { return ps._settings.shapeEnabled; } set { ps._settings.shapeEnabled = value; } }
            public float radius { get { return ps._settings.radius; } set { ps._settings.radius = value; } }
        }

        public struct TrailModule
        {
            private readonly ParticleSystem ps;

            internal TrailModule(ParticleSystem system)
            {
                ps = system;
            }

            public bool enabled { get { return ps._settings.trailsEnabled; } set { ps._settings.trailsEnabled = value; } }
            public MinMaxCurve lifetime { get { return ps._settings.trailsLifetime; } set { ps._settings.trailsLifetime = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem ps;

            internal ColorOverLifetimeModule(ParticleSystem system)
            {
                ps = system;
            }

            public bool enabled { get { return ps._settings.colorOverLifetimeEnabled; } set { ps._settings.colorOverLifetimeEnabled = value; } }
            public MinMaxGradient color { get { return ps._settings.colorOverLifetime; } set { ps._settings.colorOverLifetime = value; } }
        }

        public struct TriggerModule
        {
            private readonly ParticleSystem ps;

            internal TriggerModule(ParticleSystem system)
            {
                ps = system;
            }

            public bool enabled { get { return ps._settings.triggerEnabled; } set { ps._settings.triggerEnabled = value; } }

            public void SetCollider(int index, Component collider)
            {
                while (ps._triggerColliders.Count <= index)
                {
                    ps._triggerColliders.Add(null);
                }
                ps._triggerColliders[index] = collider;
            }
        }

        private Settings _settings = new Settings();
        // The trigger module's colliders (a list, so that a copied system points at the copies of its own tree's colliders).
        private List<Component> _triggerColliders = new List<Component>();
        // Runtime-only state (a copied system starts fresh, like in the engine).
        private sealed class RuntimeState
        {
            public readonly List<Particle> particles = new List<Particle>();
            public bool playing;
            public bool paused;
            public float playStart;
            public float pausedTime;
            public float agedAt;
            // The particles that came into a trigger collider this frame, and where they stand in the list.
            public readonly List<Particle> entered = new List<Particle>();
            public readonly List<int> enteredAt = new List<int>();
        }

        private RuntimeState _rt = new RuntimeState();

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public TrailModule trails => new TrailModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);
        public TriggerModule trigger => new TriggerModule(this);

        // Older direct accessor, same setting.
        public Color startColor { get { return _settings.startColor.color; } set { _settings.startColor = value; } }

        private float Elapsed => (_rt.paused ? _rt.pausedTime : Time.time - _rt.playStart) * _settings.simulationSpeed;

        public float time => _rt.playing ? (_settings.loop && _settings.duration > 0f ? Elapsed % _settings.duration : Mathf.Min(Elapsed, _settings.duration)) : 0f;

        // A non-looping system stops on its own after its duration plus its particles' lifetime.
        public bool isPlaying
        {
            get
            {
                if (_rt.playing && !_rt.paused && !_settings.loop && Elapsed >= _settings.duration + _settings.startLifetime.constantMax)
                {
                    _rt.playing = false;
                }
                return _rt.playing && !_rt.paused;
            }
        }

        public bool isPaused => _rt.paused;
        public bool isStopped => !isPlaying && !_rt.paused;

        public int particleCount
        {
            get
            {
                Age();
                return _rt.particles.Count;
            }
        }

        // Counts down the emitted particles' lifetimes by the game time passed since the last look.
        private void Age()
        {
            float delta = (Time.time - _rt.agedAt) * _settings.simulationSpeed;
            _rt.agedAt = Time.time;
            if (_rt.paused || delta <= 0f)
            {
                return;
            }
            for (int i = _rt.particles.Count - 1; i >= 0; i--)
            {
                Particle particle = _rt.particles[i];
                particle.remainingLifetime -= delta;
                particle.position += particle.velocity * delta;
                if (particle.remainingLifetime <= 0f)
                {
                    _rt.particles.RemoveAt(i);
                }
                else
                {
                    _rt.particles[i] = particle;
                }
            }
        }

        private IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            if (withChildren)
            {
                foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
                {
                    yield return system;
                }
            }
            else
            {
                yield return this;
            }
        }

        /// <summary>
        /// Play only starts the clock. In the engine, a playing system emits particles at
        /// rateOverTime on its own, but here nothing emits while playing, so particles come only
        /// from Emit or SetParticles. Duration and loop only shape time, isPlaying and the stop
        /// after the run.
        /// </summary>
        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Family(withChildren))
            {
                if (system._rt.paused)
                {
                    system._rt.playStart = Time.time - system._rt.pausedTime;
                    system._rt.paused = false;
                }
                else if (!system.isPlaying)
                {
                    system._rt.playStart = Time.time;
                }
                system._rt.playing = true;
            }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem system in Family(withChildren))
            {
                system._rt.playing = false;
                system._rt.paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                {
                    system._rt.particles.Clear();
                }
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem system in Family(withChildren))
            {
                if (system._rt.playing && !system._rt.paused)
                {
                    system.Age();
                    system._rt.pausedTime = Time.time - system._rt.playStart;
                    system._rt.paused = true;
                }
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem system in Family(withChildren))
            {
                system._rt.particles.Clear();
            }
        }

        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem system in Family(withChildren))
            {
                if (system.isPlaying || system._rt.paused || system.particleCount > 0)
                {
                    return true;
                }
            }
            return false;
        }

        // Emitted particles start at the system's position, moving along its forward axis at the start speed.
        public void Emit(int count)
        {
            Age();
            for (int i = 0; i < count && _rt.particles.Count < _settings.maxParticles; i++)
            {
                // Every particle uses the max constant of each curve and starts exactly at the
                // transform's position, so the shape module's radius and any two-constant range
                // are ignored. The engine picks a point within the shape and a value between min
                // and max for each particle.
                _rt.particles.Add(new Particle
                {
                    position = transform.position,
                    velocity = transform.forward * _settings.startSpeed.constantMax,
                    remainingLifetime = _settings.startLifetime.constantMax,
                    startLifetime = _settings.startLifetime.constantMax,
                    startSize = _settings.startSize.constantMax,
                    startColor = _settings.startColor.color
                });
            }
        }

        public int GetParticles(Particle[] particles)
        {
            Age();
            int count = System.Math.Min(particles.Length, _rt.particles.Count);
            _rt.particles.CopyTo(0, particles, 0, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            _rt.particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++)
            {
                _rt.particles.Add(particles[i]);
            }
            _rt.agedAt = Time.time;
        }

        // Engine messages (sent by the frame loop like to any component): play on activation, stop and clear on deactivation.
        private void OnEnable()
        {
            if (_settings.playOnAwake)
            {
                Play(false);
            }
        }

        private void OnDisable()
        {
            Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        // Each frame, once the particles have moved on, those that came into an enabled collider of the trigger module are
        // the enter events, and the object's scripts are told (OnParticleTrigger).
        private void LateUpdate()
        {
            _rt.entered.Clear();
            _rt.enteredAt.Clear();
            if (!_settings.triggerEnabled)
            {
                return;
            }
            Age();
            for (int i = 0; i < _rt.particles.Count; i++)
            {
                Particle particle = _rt.particles[i];
                if (!particle.m_InTrigger && InTriggerCollider(particle.position))
                {
                    particle.m_InTrigger = true;
                    _rt.particles[i] = particle;
                    _rt.entered.Add(particle);
                    _rt.enteredAt.Add(i);
                }
            }
            // Entering particles always trigger the callback, and none are removed. The engine's
            // trigger module lets each event kind be set to be ignored, to kill the particles or
            // to call back, and the stub has no such settings.
            if (_rt.entered.Count > 0)
            {
                gameObject.SendMessage("OnParticleTrigger", SendMessageOptions.DontRequireReceiver);
            }
        }

        private bool InTriggerCollider(Vector3 point)
        {
            foreach (Component c in _triggerColliders)
            {
                Collider collider = c as Collider;
                if (collider != null && Collider.s_Active.Contains(collider) && collider.OverlapsSphere(point, 0f))
                {
                    return true;
                }
            }
            return false;
        }

        // Only enter events are tracked; the other kinds report none.
        public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
            particles.Clear();
            if (type == ParticleSystemTriggerEventType.Enter)
            {
                particles.AddRange(_rt.entered);
            }
            return particles.Count;
        }

        // Writes the enter events' particles, as the script changed them, back into the system.
        public void SetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
            if (type != ParticleSystemTriggerEventType.Enter)
            {
                return;
            }
            for (int i = 0; i < particles.Count && i < _rt.enteredAt.Count && _rt.enteredAt[i] < _rt.particles.Count; i++)
            {
                Particle particle = particles[i];
                particle.m_InTrigger = true;
                _rt.particles[_rt.enteredAt[i]] = particle;
            }
        }

        /// <summary>
        /// This stub has no collision module, so the list is only cleared and the count is always
        /// zero, whereas the engine fills it with the collisions the particles made with the given
        /// object.
        /// </summary>
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            return 0;
        }
    }
}

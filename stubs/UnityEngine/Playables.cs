// Plain stand-in for UnityEngine.Playables (part of the engine this project's scripts run in): graphs of playables with inputs, weights and script behaviours, evaluated on request; PlayableDirector builds its asset's graph and runs it on game time.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    public enum DirectorWrapMode
    {
        Hold,
        Loop,
        None
    }

    public struct FrameData
    {
        public ulong frameId { get; internal set; }
        public float deltaTime { get; internal set; }
        public float weight { get; internal set; }
    }

    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);
        void OnGraphStop(Playable playable);
        void OnPlayableCreate(Playable playable);
        void OnPlayableDestroy(Playable playable);
        void OnBehaviourPlay(Playable playable, FrameData info);
        void OnBehaviourPause(Playable playable, FrameData info);
        void PrepareFrame(Playable playable, FrameData info);
        void ProcessFrame(Playable playable, FrameData info, object playerData);
    }

    [Serializable]
    public abstract class PlayableBehaviour : IPlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable)
        {
        }

        public virtual void OnGraphStop(Playable playable)
        {
        }

        public virtual void OnPlayableCreate(Playable playable)
        {
        }

        public virtual void OnPlayableDestroy(Playable playable)
        {
        }

        public virtual void OnBehaviourPlay(Playable playable, FrameData info)
        {
        }

        public virtual void OnBehaviourPause(Playable playable, FrameData info)
        {
        }

        public virtual void PrepareFrame(Playable playable, FrameData info)
        {
        }

        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
        }
    }

    // One node of a graph: its behaviour, inputs with weights, and local time.
    internal sealed class PlayableNode
    {
        public GraphData graph;
        public IPlayableBehaviour behaviour;
        public readonly List<PlayableNode> inputs = new List<PlayableNode>();
        public readonly List<float> weights = new List<float>();
        public double time;
        public bool destroyed;
    }

    internal sealed class GraphData
    {
        public string name;
        public object resolver;
        public readonly List<PlayableNode> nodes = new List<PlayableNode>();
        public bool destroyed;
        public ulong frameId;
    }

    public struct PlayableGraph
    {
        internal GraphData data;

        public static PlayableGraph Create()
        {
            return Create(null);
        }

        public static PlayableGraph Create(string name)
        {
            return new PlayableGraph { data = new GraphData { name = name } };
        }

        public bool IsValid()
        {
            return data != null && !data.destroyed;
        }

        public object GetResolver()
        {
            return data != null ? data.resolver : null;
        }

        internal void SetResolver(object resolver)
        {
            data.resolver = resolver;
        }

        public bool Connect(Playable source, int sourceOutputPort, Playable destination, int destinationInputPort)
        {
            // sourceOutputPort is ignored here; Unity uses it to choose which output of the source
            // is connected.
            if (!source.IsValid() || !destination.IsValid())
            {
                return false;
            }
            destination.SetInputCount(Math.Max(destination.GetInputCount(), destinationInputPort + 1));
            destination.node.inputs[destinationInputPort] = source.node;
            return true;
        }

        // Runs one frame: advances every playable's local time, then PrepareFrame on all of them, then ProcessFrame.
        public void Evaluate(float deltaTime = 0f)
        {
            // Unlike Unity, which walks the graph from its outputs and gives each playable its
            // effective weight and its output's user data, this stub visits every live node that
            // has a behaviour in creation order, connected or not, always with weight 1 and null
            // playerData. OnGraphStart, OnGraphStop, OnBehaviourPlay and OnBehaviourPause are
            // never called anywhere in this stub.
            if (!IsValid())
            {
                return;
            }
            data.frameId++;
            PlayableNode[] nodes = data.nodes.ToArray();
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (PlayableNode node in nodes)
                {
                    if (node.destroyed || node.behaviour == null)
                    {
                        continue;
                    }
                    FrameData info = new FrameData { frameId = data.frameId, deltaTime = deltaTime, weight = 1f };
                    if (pass == 0)
                    {
                        node.time += deltaTime;
                        node.behaviour.PrepareFrame(new Playable(node), info);
                    }
                    else
                    {
                        node.behaviour.ProcessFrame(new Playable(node), info, null);
                    }
                }
            }
        }

        public void Destroy()
        {
            if (!IsValid())
            {
                return;
            }
            foreach (PlayableNode node in data.nodes)
            {
                if (node.behaviour != null)
                {
                    node.behaviour.OnPlayableDestroy(new Playable(node));
                }
                node.destroyed = true;
            }
            data.destroyed = true;
        }

        internal PlayableNode AddNode(IPlayableBehaviour behaviour, int inputCount)
        {
            PlayableNode node = new PlayableNode { graph = data, behaviour = behaviour };
            data.nodes.Add(node);
            new Playable(node).SetInputCount(inputCount);
            return node;
        }
    }

    public struct Playable
    {
        internal readonly PlayableNode node;

        internal Playable(PlayableNode node)
        {
            this.node = node;
        }

        public static Playable Null => new Playable(null);

        public static Playable Create(PlayableGraph graph, int inputCount = 0)
        {
            return new Playable(graph.AddNode(null, inputCount));
        }

        public bool IsValid()
        {
            return node != null && !node.destroyed;
        }

        public PlayableGraph GetGraph()
        {
            return new PlayableGraph { data = node != null ? node.graph : null };
        }

        public int GetInputCount()
        {
            return node != null ? node.inputs.Count : 0;
        }

        public void SetInputCount(int count)
        {
            while (node.inputs.Count < count)
            {
                node.inputs.Add(null);
                node.weights.Add(0f);
            }
            if (node.inputs.Count > count)
            {
                node.inputs.RemoveRange(count, node.inputs.Count - count);
                node.weights.RemoveRange(count, node.weights.Count - count);
            }
        }

        public Playable GetInput(int inputPort)
        {
            return node != null && inputPort >= 0 && inputPort < node.inputs.Count ? new Playable(node.inputs[inputPort]) : Null;
        }

        public float GetInputWeight(int inputIndex)
        {
            return node != null && inputIndex >= 0 && inputIndex < node.weights.Count ? node.weights[inputIndex] : 0f;
        }

        public void SetInputWeight(int inputIndex, float weight)
        {
            node.weights[inputIndex] = weight;
        }

        public double GetTime()
        {
            return node != null ? node.time : 0.0;
        }
    }

    public struct ScriptPlayable<T> where T : class, IPlayableBehaviour, new()
    {
        private readonly PlayableNode _node;

        private ScriptPlayable(PlayableNode node)
        {
            _node = node;
        }

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            T behaviour = new T();
            ScriptPlayable<T> playable = new ScriptPlayable<T>(graph.AddNode(behaviour, inputCount));
            behaviour.OnPlayableCreate(playable);
            return playable;
        }

        public T GetBehaviour()
        {
            return _node != null ? _node.behaviour as T : null;
        }

        public void SetInputWeight(int inputIndex, float weight)
        {
            ((Playable)this).SetInputWeight(inputIndex, weight);
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable(playable._node);
        }

        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            if (playable.node != null && playable.node.behaviour != null && !(playable.node.behaviour is T))
            {
                throw new InvalidCastException("Playable's behaviour is " + playable.node.behaviour.GetType().Name + ", not " + typeof(T).Name);
            }
            return new ScriptPlayable<T>(playable.node);
        }
    }

    public interface IPlayableAsset
    {
        double duration { get; }
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public virtual double duration => 0.0;

        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    // Plays its asset on game time: builds the asset's graph on Play and evaluates it each frame.
    public class PlayableDirector : Behaviour
    {
        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        // Runtime-only (a copied director builds its own graph).
        private sealed class RuntimeState
        {
            public PlayableGraph graph;
        }

        private RuntimeState _rt = new RuntimeState();
        private PlayState _state = PlayState.Paused;
        private double _time;
        private float _lastTick;

        public PlayableAsset playableAsset;
        public bool playOnAwake = true;
        public DirectorWrapMode extrapolationMode = DirectorWrapMode.None;

        public PlayableGraph playableGraph => _rt.graph;
        public PlayState state => _state;
        public double duration => playableAsset != null ? playableAsset.duration : 0.0;

        public double time
        {
            get
            {
                // Here reading or setting time advances it and can stop the director, firing
                // stopped; Unity's property has no such side effect.
                Tick();
                return _time;
            }
            set
            {
                Tick();
                _time = value;
            }
        }

        public void RebuildGraph()
        {
            if (_rt.graph.IsValid())
            {
                _rt.graph.Destroy();
            }
            _rt.graph = PlayableGraph.Create(name);
            _rt.graph.SetResolver(this);
            if (playableAsset != null)
            {
                playableAsset.CreatePlayable(_rt.graph, gameObject);
            }
        }

        public void Play()
        {
            if (!_rt.graph.IsValid())
            {
                RebuildGraph();
            }
            if (_state == PlayState.Playing)
            {
                return;
            }
            _state = PlayState.Playing;
            _lastTick = Time.time;
            if (played != null)
            {
                played(this);
            }
        }

        public void Pause()
        {
            Tick();
            if (_state == PlayState.Playing)
            {
                _state = PlayState.Paused;
                if (paused != null)
                {
                    paused(this);
                }
            }
        }

        public void Stop()
        {
            _state = PlayState.Paused;
            _time = 0.0;
            if (_rt.graph.IsValid())
            {
                _rt.graph.Destroy();
            }
            if (stopped != null)
            {
                stopped(this);
            }
        }

        // Evaluates the graph at the current time without advancing it.
        // Moves time on by the game time passed since the last look, applying the wrap mode at the end.
        private float Tick()
        {
            if (_state != PlayState.Playing)
            {
                return 0f;
            }
            float delta = Time.time - _lastTick;
            _lastTick = Time.time;
            _time += delta;
            double length = duration;
            if (_time >= length && length > 0.0 || length <= 0.0 && playableAsset == null)
            {
                if (extrapolationMode == DirectorWrapMode.Loop && length > 0.0)
                {
                    _time %= length;
                }
                else if (extrapolationMode == DirectorWrapMode.Hold)
                {
                    _time = length;
                }
                else
                {
                    Stop();
                }
            }
            return delta;
        }

        // Engine messages (sent by the frame loop like to any behaviour).
        private void OnEnable()
        {
            if (playOnAwake && playableAsset != null)
            {
                _time = 0.0;
                Play();
            }
        }

        private void OnDisable()
        {
            if (_state == PlayState.Playing || _rt.graph.IsValid())
            {
                Stop();
            }
        }

        private void Update()
        {
            float delta = Tick();
            if (_state == PlayState.Playing && _rt.graph.IsValid())
            {
                _rt.graph.Evaluate(delta);
            }
        }
    }
}

// Plain stand-in for UnityEngine's Animator, legacy Animation and their data types (part of the engine this project's scripts run in): a parameter store and a record of the last played state with its time (the controller's entry state when it comes on, or the state its parameters lead to), whose clip's events are sent as its time passes them (once a round for a looping clip); no pose is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate,
        CullUpdateTransforms,
        CullCompletely
    }

    public class AnimatorControllerParameter
    {
        public string name = "";
        public AnimatorControllerParameterType type = AnimatorControllerParameterType.Float;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;

        public int nameHash => Animator.StringToHash(name);
    }

    public class AnimationEvent
    {
        public string functionName = "";
        public float time;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];

        // Set by the clip's import settings in the engine: the clip starts over when its time runs out.
        public bool isLooping;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];

        // Parameters the controller asset declares (filled by whoever builds the controller).
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];

        // The state (a clip's name) that the controller enters when its animator comes on, if any.
        public string entryState = "";

        // The state (a clip's name) each parameter leads to: entered while its bool is on, or once its trigger is set
        // (the entry clears it); the controller goes back to its entry state when the bool goes off.
        public Dictionary<string, string> parameterStates = new Dictionary<string, string>();
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public int fullPathHash { get; internal set; }
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float speed { get; internal set; }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == shortNameHash || hash == fullPathHash;
        }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> HashNames = new Dictionary<int, string>();
        private static uint[] _crcTable;

        // Runtime-only state (a copied animator starts fresh, like in the engine): parameters set so far with
        // their values, layer weights, and the last played state with its start time.
        private sealed class RuntimeState
        {
            public readonly List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
            public readonly Dictionary<string, object> values = new Dictionary<string, object>();
            public readonly List<float> layerWeights = new List<float> { 1f };
            public string stateName = "";
            public int stateHash;
            public float stateStart;
            public float stateOffset;
            public float manualTime;
            public float eventsSentUpTo = -1f;
        }

        private RuntimeState _rt = new RuntimeState();

        public float speed = 1f;
        public AnimatorCullingMode cullingMode;
        public bool applyRootMotion;
        public bool keepAnimatorControllerStateOnDisable;

        public bool isInitialized => true;
        public int layerCount => _rt.layerWeights.Count;

        public RuntimeAnimatorController runtimeAnimatorController;

        // The controller's declared parameters, then those set so far that it does not declare.
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                List<AnimatorControllerParameter> all = new List<AnimatorControllerParameter>();
                if (runtimeAnimatorController != null)
                {
                    all.AddRange(runtimeAnimatorController.parameters);
                }
                foreach (AnimatorControllerParameter parameter in _rt.parameters)
                {
                    if (Declared(parameter.name) == null)
                    {
                        all.Add(parameter);
                    }
                }
                return all.ToArray();
            }
        }

        public int parameterCount => parameters.Length;

        // CRC-32 of the name: stable across runs, the same for every caller.
        public static int StringToHash(string name)
        {
            if (_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                _crcTable = table;
            }
            uint crc = 0xFFFFFFFF;
            foreach (char ch in name ?? "")
            {
                crc = _crcTable[(crc ^ (byte)ch) & 0xFF] ^ (crc >> 8);
            }
            int hash = (int)(crc ^ 0xFFFFFFFF);
            lock (HashNames)
            {
                HashNames[hash] = name;
            }
            return hash;
        }

        private static string NameOf(int hash)
        {
            string name;
            lock (HashNames)
            {
                return HashNames.TryGetValue(hash, out name) ? name : hash.ToString();
            }
        }

        private AnimatorControllerParameter Declared(string name)
        {
            if (runtimeAnimatorController != null)
            {
                foreach (AnimatorControllerParameter parameter in runtimeAnimatorController.parameters)
                {
                    if (parameter.name == name)
                    {
                        return parameter;
                    }
                }
            }
            return null;
        }

        private void Set(string name, AnimatorControllerParameterType type, object value)
        {
            if (!_rt.values.ContainsKey(name))
            {
                _rt.parameters.Add(new AnimatorControllerParameter { name = name, type = type });
            }
            _rt.values[name] = value;
        }

        // The value set last, else the controller's default for it.
        private T Get<T>(string name)
        {
            object value;
            if (!_rt.values.TryGetValue(name, out value))
            {
                AnimatorControllerParameter declared = Declared(name);
                value = declared == null ? null
                    : declared.type == AnimatorControllerParameterType.Float ? declared.defaultFloat
                    : declared.type == AnimatorControllerParameterType.Int ? declared.defaultInt : (object)declared.defaultBool;
            }
            return value is T ? (T)value : default(T);
        }

        public void SetBool(string name, bool value)
        {
            Set(name, AnimatorControllerParameterType.Bool, value);
        }

        public void SetBool(int id, bool value)
        {
            SetBool(NameOf(id), value);
        }

        public bool GetBool(string name)
        {
            return Get<bool>(name);
        }

        public bool GetBool(int id)
        {
            return GetBool(NameOf(id));
        }

        public void SetFloat(string name, float value)
        {
            Set(name, AnimatorControllerParameterType.Float, value);
        }

        public void SetFloat(int id, float value)
        {
            SetFloat(NameOf(id), value);
        }

        public float GetFloat(string name)
        {
            return Get<float>(name);
        }

        public float GetFloat(int id)
        {
            return GetFloat(NameOf(id));
        }

        public void SetInteger(string name, int value)
        {
            Set(name, AnimatorControllerParameterType.Int, value);
        }

        public void SetInteger(int id, int value)
        {
            SetInteger(NameOf(id), value);
        }

        public int GetInteger(string name)
        {
            return Get<int>(name);
        }

        public int GetInteger(int id)
        {
            return GetInteger(NameOf(id));
        }

        // A trigger is a flag that stays set until ResetTrigger clears it.
        public void SetTrigger(string name)
        {
            Set(name, AnimatorControllerParameterType.Trigger, true);
        }

        public void SetTrigger(int id)
        {
            SetTrigger(NameOf(id));
        }

        public void ResetTrigger(string name)
        {
            Set(name, AnimatorControllerParameterType.Trigger, false);
        }

        public void ResetTrigger(int id)
        {
            ResetTrigger(NameOf(id));
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // Hash 0 means "the current state" (used to restart it at another time).
            if (stateNameHash != 0)
            {
                _rt.stateHash = stateNameHash;
                _rt.stateName = NameOf(stateNameHash);
            }
            _rt.stateStart = Time.time;
            _rt.manualTime = 0f;
            _rt.stateOffset = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            _rt.eventsSentUpTo = -1f;
        }

        private void OnEnable()
        {
            if (_rt.stateHash == 0 && runtimeAnimatorController != null && !string.IsNullOrEmpty(runtimeAnimatorController.entryState))
            {
                Play(runtimeAnimatorController.entryState);
            }
        }

        // The controller takes the state its parameters lead to, then the events of the playing state's clip go to the
        // object's scripts as the state's time passes them (a looping clip's once a round).
        private void Update()
        {
            Transition();
            AnimationClip clip = Clip(_rt.stateName);
            if (clip == null)
            {
                return;
            }
            float time = (Time.time - _rt.stateStart + _rt.manualTime) * speed;
            float sentUpTo = _rt.eventsSentUpTo;
            _rt.eventsSentUpTo = time;
            foreach (AnimationEvent e in clip.events)
            {
                for (int n = Passes(clip, e, time) - Passes(clip, e, sentUpTo); n > 0; n--)
                {
                    SendMessage(e.functionName);
                }
            }
        }

        // How many times the clip's time has passed the event by then.
        private static int Passes(AnimationClip clip, AnimationEvent e, float time)
        {
            return time < e.time ? 0 : clip.isLooping && clip.length > 0f ? 1 + (int)((time - e.time) / clip.length) : 1;
        }

        // The first parameter that is on leads to its state; a state left by its bool goes back to the entry state (or none).
        private void Transition()
        {
            if (runtimeAnimatorController == null)
            {
                return;
            }
            bool left = false;
            foreach (KeyValuePair<string, string> leads in runtimeAnimatorController.parameterStates)
            {
                AnimatorControllerParameter parameter = Declared(leads.Key);
                bool trigger = parameter != null && parameter.type == AnimatorControllerParameterType.Trigger;
                if (Get<bool>(leads.Key))
                {
                    if (trigger)
                    {
                        ResetTrigger(leads.Key);
                    }
                    if (trigger || _rt.stateName != leads.Value)
                    {
                        Play(leads.Value);
                    }
                    return;
                }
                left |= !trigger && _rt.stateName == leads.Value;
            }
            if (left)
            {
                Rebind();
                OnEnable();
            }
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTimeOffset);
        }

        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Play(stateHashName, layer, normalizedTimeOffset);
        }

        public void Rebind()
        {
            _rt.stateHash = 0;
            _rt.stateName = "";
            _rt.stateStart = Time.time;
            _rt.stateOffset = 0f;
            _rt.manualTime = 0f;
        }

        // Advances the current state's clock by hand (on top of game time).
        public void Update(float deltaTime)
        {
            _rt.manualTime += deltaTime;
        }

        private AnimationClip Clip(string clipName)
        {
            if (runtimeAnimatorController != null)
            {
                foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
                {
                    if (clip != null && clip.name == clipName)
                    {
                        return clip;
                    }
                }
            }
            return null;
        }

        private float ClipLength(string clipName)
        {
            AnimationClip clip = Clip(clipName);
            return clip != null ? clip.length : 1f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = ClipLength(_rt.stateName);
            float elapsed = (Time.time - _rt.stateStart + _rt.manualTime) * speed;
            return new AnimatorStateInfo
            {
                shortNameHash = _rt.stateHash,
                fullPathHash = StringToHash("Base Layer." + _rt.stateName),
                length = length,
                normalizedTime = _rt.stateOffset + (length > 0f ? elapsed / length : 0f),
                speed = speed
            };
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public int GetLayerIndex(string layerName)
        {
            return layerName == "Base Layer" ? 0 : -1;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            while (_rt.layerWeights.Count <= layerIndex)
            {
                _rt.layerWeights.Add(0f);
            }
            _rt.layerWeights[layerIndex] = weight;
        }
    }

    // Legacy animation component: plays nothing, but counts as playing for the clip's length of game time.
    public class Animation : Behaviour
    {
        private AnimationClip _playing;
        private float _playStart;

        public AnimationClip clip;

        public bool isPlaying => _playing != null && Time.time - _playStart < _playing.length;

        public bool Play()
        {
            _playing = clip;
            _playStart = Time.time;
            return clip != null;
        }

        public void Stop()
        {
            _playing = null;
        }
    }
}

// Plain stand-in for the FMOD Studio audio engine (FMOD, FMOD.Studio, FMODUnity): a system that is up and plays nothing.
// A started event instance reads PLAYING during the frame it was started in and STOPPED afterwards (or once stopped);
// VCA and bus volumes are kept and returned.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_EVENT_NOTFOUND,
        ERR_INVALID_HANDLE,
    }
}

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING,
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }

    // The handle every copy of one EventInstance struct shares, as the real handles point at one native instance.
    internal class EventState
    {
        public string path;
        public bool started;
        public bool stopped;
        public bool paused;
        public int startFrame;
        public readonly Dictionary<string, ParameterState> parameters = new Dictionary<string, ParameterState>();
    }

    internal class ParameterState
    {
        public float value;
    }

    public struct EventInstance
    {
        internal EventState state;

        internal EventInstance(string path)
        {
            state = new EventState { path = path };
        }

        public RESULT start()
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.started = true;
            state.stopped = false;
            state.startFrame = Time.frameCount;
            return RESULT.OK;
        }

        /// <summary>
        /// The mode is ignored and the instance counts as stopped at once; in FMOD, ALLOWFADEOUT
        /// lets the event play its fade-out and report STOPPING first.
        /// </summary>
        public RESULT stop(STOP_MODE mode)
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.stopped = true;
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.paused = paused;
            return RESULT.OK;
        }

        // Nothing is heard, so a started instance ends with its first frame.
        public RESULT getPlaybackState(out PLAYBACK_STATE playbackState)
        {
            if (state == null)
            {
                playbackState = PLAYBACK_STATE.STOPPED;
                return RESULT.ERR_INVALID_HANDLE;
            }
            bool playing = state.started && !state.stopped && Time.frameCount == state.startFrame;
            playbackState = playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        /// <summary>
        /// Any name is accepted and a parameter is made on first request, then shared by later
        /// calls with that name; FMOD answers ERR_EVENT_NOTFOUND for a name the event does not
        /// define.
        /// </summary>
        public RESULT getParameter(string name, out ParameterInstance instance)
        {
            if (state == null)
            {
                instance = default;
                return RESULT.ERR_INVALID_HANDLE;
            }
            ParameterState parameter;
            if (!state.parameters.TryGetValue(name, out parameter))
            {
                parameter = new ParameterState();
                state.parameters[name] = parameter;
            }
            instance = new ParameterInstance { state = parameter };
            return RESULT.OK;
        }
    }

    public struct ParameterInstance
    {
        internal ParameterState state;

        public RESULT setValue(float value)
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.value = value;
            return RESULT.OK;
        }
    }

    public struct EventDescription
    {
        internal string path;
    }

    internal class MixerState
    {
        public float volume = 1f;
        public bool mute;
    }

    public struct VCA
    {
        internal MixerState state;

        public RESULT setVolume(float volume)
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume, out float finalVolume)
        {
            volume = state != null ? state.volume : 0f;
            finalVolume = volume;
            return state != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }

    public struct Bus
    {
        internal MixerState state;

        public RESULT setVolume(float volume)
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.volume = volume;
            return RESULT.OK;
        }

        public RESULT setMute(bool mute)
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.mute = mute;
            return RESULT.OK;
        }

        // Nothing is playing, so there is nothing to stop.
        public RESULT stopAllEvents(STOP_MODE mode)
        {
            return state != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }

    // The Studio system; every event path is accepted, as no banks are read.
    public struct System
    {
        public RESULT getEvent(string path, out EventDescription description)
        {
            description = new EventDescription { path = path };
            return RESULT.OK;
        }
    }
}

namespace FMODUnity
{
    public static class RuntimeManager
    {
        private static readonly Dictionary<string, FMOD.Studio.MixerState> vcas = new Dictionary<string, FMOD.Studio.MixerState>();
        private static readonly Dictionary<string, FMOD.Studio.MixerState> buses = new Dictionary<string, FMOD.Studio.MixerState>();

        public static bool IsInitialized
        {
            get { return true; }
        }

        public static FMOD.Studio.System StudioSystem
        {
            get { return new FMOD.Studio.System(); }
        }

        public static void PlayOneShot(string path, Vector3 position = default)
        {
        }

        /// <summary>
        /// Never throws; FMODUnity throws EventNotFoundException for a path that no loaded bank
        /// holds.
        /// </summary>
        public static FMOD.Studio.EventInstance CreateInstance(string path)
        {
            return new FMOD.Studio.EventInstance(path);
        }

        public static void AttachInstanceToGameObject(FMOD.Studio.EventInstance instance, Transform transform, Rigidbody rigidBody)
        {
        }

        /// <summary>
        /// Any path gives a VCA, with one mixer state kept per path, and GetBus works the same way;
        /// FMODUnity throws VCANotFoundException or BusNotFoundException for an unknown path.
        /// </summary>
        public static FMOD.Studio.VCA GetVCA(string path)
        {
            return new FMOD.Studio.VCA { state = Mixer(vcas, path) };
        }

        public static FMOD.Studio.Bus GetBus(string path)
        {
            return new FMOD.Studio.Bus { state = Mixer(buses, path) };
        }

        private static FMOD.Studio.MixerState Mixer(Dictionary<string, FMOD.Studio.MixerState> table, string path)
        {
            FMOD.Studio.MixerState state;
            if (!table.TryGetValue(path, out state))
            {
                state = new FMOD.Studio.MixerState();
                table[path] = state;
            }
            return state;
        }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public string Event;
    }
}

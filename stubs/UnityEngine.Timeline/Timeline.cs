// Plain stand-in for Unity's Timeline package (UnityEngine.Timeline), built on the Playables stand-in: a TimelineAsset holds
// tracks, a track holds clips; playing the asset builds one mixer per track with one input per clip, and each frame the
// input weights are set from the director's time (1 inside a clip's [start, start + duration), else 0).
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public Color color;

        public TrackColorAttribute(float r, float g, float b)
        {
            color = new Color(r, g, b);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public Type inspectedType;

        public TrackClipTypeAttribute(Type clipClass)
        {
            inspectedType = clipClass;
        }
    }

    [Serializable]
    public class TimelineClip
    {
        // The clip's playable asset; it makes the clip's playable.
        public Object asset { get; set; }
        public double start { get; set; }
        public double duration { get; set; }
        public string displayName { get; set; }

        public double end
        {
            get { return start + duration; }
        }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        [SerializeField]
        private List<TimelineClip> m_Clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips()
        {
            return m_Clips;
        }

        internal List<TimelineClip> clips
        {
            get { return m_Clips; }
        }

        public override double duration
        {
            get
            {
                double end = 0.0;
                foreach (TimelineClip clip in m_Clips)
                {
                    end = Math.Max(end, clip.end);
                }
                return end;
            }
        }

        // The playable that blends the track's clips; one input per clip, in GetClips order.
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return Playable.Create(graph, inputCount);
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            Playable mixer = CreateTrackMixer(graph, owner, m_Clips.Count);
            for (int i = 0; i < m_Clips.Count; i++)
            {
                IPlayableAsset clipAsset = m_Clips[i].asset as IPlayableAsset;
                Playable clipPlayable = clipAsset != null ? clipAsset.CreatePlayable(graph, owner) : Playable.Create(graph);
                graph.Connect(clipPlayable, 0, mixer, i);
                mixer.SetInputWeight(i, 0f);
            }
            return mixer;
        }
    }

    public class TimelineAsset : PlayableAsset
    {
        [SerializeField]
        private List<TrackAsset> m_Tracks = new List<TrackAsset>();

        public override double duration
        {
            get
            {
                double end = 0.0;
                foreach (TrackAsset track in m_Tracks)
                {
                    if (track != null)
                    {
                        end = Math.Max(end, track.duration);
                    }
                }
                return end;
            }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            ScriptPlayable<TimelinePlayable> root = ScriptPlayable<TimelinePlayable>.Create(graph);
            TimelinePlayable timeline = root.GetBehaviour();
            int port = 0;
            foreach (TrackAsset track in m_Tracks)
            {
                if (track == null)
                {
                    continue;
                }
                Playable mixer = track.CreatePlayable(graph, owner);
                graph.Connect(mixer, 0, root, port);
                root.SetInputWeight(port, 1f);
                port++;
                timeline.tracks.Add(new KeyValuePair<Playable, List<TimelineClip>>(mixer, track.clips));
            }
            return root;
        }
    }

    // Root behaviour of a played timeline: before each frame it weights every clip input by whether the time is inside the clip.
    internal class TimelinePlayable : PlayableBehaviour
    {
        public readonly List<KeyValuePair<Playable, List<TimelineClip>>> tracks = new List<KeyValuePair<Playable, List<TimelineClip>>>();

        public override void PrepareFrame(Playable playable, FrameData info)
        {
            PlayableDirector director = playable.GetGraph().GetResolver() as PlayableDirector;
            double time = director != null ? director.time : playable.GetTime();
            foreach (KeyValuePair<Playable, List<TimelineClip>> track in tracks)
            {
                List<TimelineClip> clips = track.Value;
                for (int i = 0; i < clips.Count && i < track.Key.GetInputCount(); i++)
                {
                    bool inside = time >= clips[i].start && time < clips[i].end;
                    track.Key.SetInputWeight(i, inside ? 1f : 0f);
                }
            }
        }
    }
}
